// The components, each doing its job on a plain object.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentsTests
{
    /// <summary>
    /// Each call builds a fresh GameObject, named "X" unless a name is given, and returns the one
    /// component added to it.
    /// </summary>
    static T Make<T>(string name = "X") where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void UIDepthSortsCanvasOrRenderers()
    {
        // Every test here opens with this guard: when Isolated.Run returns true, the body is
        // skipped in this run.
        if (Isolated.Run(this)) return;
        // The object is inactive while UIDepth is added, so isUI and order are already set when it
        // is activated on the next line; the asserts then expect a Canvas with override sorting
        // and order 5.
        var ui = new GameObject("U"); ui.SetActive(false);
        var d = ui.AddComponent<UIDepth>(); d.isUI = true; d.order = 5;
        ui.SetActive(true);
        Assert.True(ui.GetComponent<Canvas>().overrideSorting);
        Assert.Equal(5, ui.GetComponent<Canvas>().sortingOrder);
        var child = Make<MeshRenderer>("R");
        var world = Make<UIDepth>("W"); child.transform.SetParent(world.transform);
        // Reset is called by hand after order is changed, and the child MeshRenderer's
        // sortingOrder is expected to follow it to 3.
        world.order = 3; world.Reset();
        Assert.Equal(3, child.sortingOrder);
    }

    [Fact]
    public void UIImageTurnsGreyAndBack()
    {
        if (Isolated.Run(this)) return;
        var img = Make<UIImage>();
        Assert.Equal("Unlit/Transparent Colored", img.material.shader.name);
        img.isEnabled = false;
        Assert.Equal("Unlit/Transparent Grey", img.material.shader.name);
        img.isEnabled = true;
        Assert.Equal("Unlit/Transparent Colored", img.material.shader.name);
    }

    [Fact]
    public void UGUISpriteShowsAtlasSpriteByName()
    {
        if (Isolated.Run(this)) return;
        var atlas = Make<SpriteAtlas>("Atlas");
        foreach (var n in new[] { "Hat_Red", "Hat_Blue" })
            atlas.mSprites.Add(Sprite.Create(new Texture2D(100, 200) { name = n }, new Rect(0, 0, 100, 200), new Vector2(0.5f, 0)));
        var s = Make<UGUISprite>();
        s.atlas = atlas;
        Assert.Equal("Hat_Red", s.GetComponent<Image>().sprite.name);
        s.spriteName = "Hat_Blue";
        Assert.Equal("Hat_Blue", s.GetComponent<Image>().sprite.name);
        Assert.Equal(new Vector2(0.5f, 0), s.GetComponent<RectTransform>().pivot);
        Assert.Equal(new[] { "Hat_Blue" }, atlas.GetListOfSprites("blue hat"));
    }

    [Fact]
    public void CurtainsMeshRipples()
    {
        if (Isolated.Run(this)) return;
        var c = Make<Curtains>(); c.Density = 2;
        Engine.Step();
        var mesh = c.GetComponent<MeshFilter>().mesh;
        // With Density 2 the expected mesh is a 3 by 3 grid: 9 vertices, and 2 by 2 quads of 2
        // triangles with 3 indices each, 24 indices.
        Assert.Equal(9, mesh.vertices.Length);
        Assert.Equal(24, mesh.triangles.Length);
        var before = mesh.vertices[0];
        // The first vertex is read before and after the wait and must have moved.
        Engine.Wait(0.75f);
        Assert.NotEqual(before, mesh.vertices[0]);
    }

    [Fact]
    public void TextureRenderShowsCameraTextureAndStartsFireworks()
    {
        if (Isolated.Run(this)) return;
        var cam = Make<Camera>("ParticleCamera");
        // Four particle systems named Firework01 to Firework04 are made and parented under the
        // camera named ParticleCamera.
        var fireworks = Enumerable.Range(1, 4).Select(i => Make<ParticleSystem>("Firework0" + i)).ToList();
        fireworks.ForEach(p => p.transform.SetParent(cam.transform));
        var tr = Make<TextureRender>(); tr.iawImage = Make<RawImage>("Raw");
        Engine.Step();
        Assert.NotNull(cam.targetTexture);
        Assert.Same(cam.targetTexture, tr.iawImage.texture);
        Engine.Wait(0.4f);
        Assert.All(fireworks, p => Assert.True(p.isPlaying));
    }

    [Fact]
    public void FPSCountsFramesEachSecond()
    {
        if (Isolated.Run(this)) return;
        var t = Make<Text>("FPS"); t.gameObject.AddComponent<FPS>();
        Engine.Wait(1.1f);
        Assert.Equal("29 fps", t.text);
    }

    [Fact]
    public void RotatorsTurnEachFrameAndRanderHelperShowsTarget()
    {
        if (Isolated.Run(this)) return;
        var auto = Make<AutoRotation>(); auto.angle = 100;
        var self = Make<RotateSelf>();
        var helper = Make<RanderHelper>();
        helper.iawImage = Make<RawImage>("Raw");
        helper.camera = Make<Camera>("Cam");
        // The camera gets its render texture before any step, so the asserts can compare that same
        // object with the RawImage's texture.
        helper.camera.targetTexture = new RenderTexture(8, 8, 16);
        Engine.Step(); Engine.Step();
        // Two steps at 100 degrees a second give 200 times the frame time around z, compared to
        // one decimal place.
        Assert.Equal(2 * 100 * Engine.FrameTime, auto.transform.eulerAngles.z, 1); // angle degrees a second
        // RotateSelf is expected at 4 degrees after the same two steps, that is 2 degrees a frame.
        Assert.Equal(4, self.transform.eulerAngles.z, 1);
        Assert.Same(helper.camera.targetTexture, helper.iawImage.texture);
    }
}
