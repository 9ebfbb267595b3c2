// MainPanel's SoundOn / SoundOff switch the music off and on; the choice goes into the save.
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void SoundOnTurnsMusicOffSoundOffBackOnAndTheChoiceIsSaved()
    {
        if (Isolated.Run(this)) return;
        Game.Start();
        Engine.Wait(3);
        var sm = Game.Find("SoundManager").GetComponent<SoundManager>();
        Assert.Same(sm.bgOut, sm.BG.clip);
        Game.Click("SoundOn");
        Assert.Null(sm.BG.clip);
        Assert.False(Game.Shows("SoundOn"));
        Game.Click("SoundOff");
        Assert.Same(sm.bgOut, sm.BG.clip);
        Assert.True(sm.BG.isPlaying);
        Game.Click("SoundOn");
        Engine.Quit();
        Assert.Equal(1, ((CSData)SaveLoad.LoadData(typeof(CSData))).soundOpen);
        Game.NoErrors();
    }
}
