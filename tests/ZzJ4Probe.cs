using UnityEngine;
using Xunit;
public class ZzJ4Probe
{
    [Fact]
    public void MakeSave()
    {
        if (Isolated.Run(this)) return;
        System.IO.Directory.Delete("/tmp/j4save", true);
        Game.Start("Launch", "/tmp/j4save"); Engine.Wait(3);
        Player.instance.GetCloth(11001, null); Player.instance.GetCloth(12001, null); Player.instance.GetCloth(11011, null);
        Engine.Quit();
    }
}
