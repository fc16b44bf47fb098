using System.Linq;
using UnityEngine;
using Xunit;
using ZenteNix.Sudoku;
using ZenteNix.UnityExtensions;

/// <summary>
/// Job 16: the Unity helpers, in the example's scene and on objects of their own.
/// </summary>
public class HelperTests : SceneTest
{
    [Fact]
    public void Job16_UnityHelpers_FeedbackRemovesItselfMaterialsAreTintedAndPlatformObjectsChosen()
    {
        Start();
        Play();
        var cell = EmptyCell();
        TapCell(cell);
        // A wrong digit followed by the right one spawns both the Incorrect and the Solved
        // feedback.
        TapDigit(WrongDigit(cell));
        TapDigit(Grid.Cells[cell].Solution);
        Assert.NotNull(Scene.Find(Cells + cell + "/Incorrect(Clone)"));
        Assert.NotNull(Scene.Find(Cells + cell + "/Solved(Clone)"));
        Run("wait 3");
        Assert.Null(Scene.Find(Cells + cell + "/Incorrect(Clone)"));
        Assert.Null(Scene.Find(Cells + cell + "/Solved(Clone)"));
        // The feedback objects destroy themselves, so no clone is left among the engine's objects.
        Assert.DoesNotContain(Engine.Objects, o => o.name.EndsWith("(Clone)"));

        Assert.True(Scene.Find("Menu/Easy/Services/PlayGames").activeInHierarchy);
        Assert.Null(Get<SpriteRenderer>(Cells + EmptyCell() + "/Symbol").sprite);

        var grid = Scene.Find("Session/Gameplay/Grid");
        Assert.Equal(new Color(0.9f, 0.9f, 1f), grid.GetColor());
        // The tint shows on the object while the shared material stays white, so it went to an
        // instance material.
        Assert.Equal(Color.white, grid.renderer.sharedMaterial.GetColor("_Color"));
        var material = grid.renderer.material;
        // Destroy takes effect later in the frame, hence the short wait. A destroyed object
        // compares equal to null only through Unity's overloaded ==, not Assert.Null.
        Object.Destroy(grid);
        Run("wait 0.05");
        Assert.True(material == null);
    }

    [Fact]
    public void Extensions_CopyColourCollidersAndTransforms()
    {
        Engine.Reset();
        var prefab = new GameObject("Prefab");
        prefab.transform.localPosition = new Vector3(1, 2, 3);
        var text = new GameObject("Text");
        text.transform.parent = prefab.transform;
        text.AddComponent<TextMesh>();
        var formatter = text.AddComponent<BasicTextFormatter>();
        var parent = new GameObject("Parent");
        parent.transform.localPosition = new Vector3(10, 10, 0);

        var copy = formatter.InstantiateChild(parent);
        Assert.NotSame(formatter, copy);
        Assert.Same(parent.transform, copy.transform.parent);
        // The copy keeps the prefab child's local offset under its new parent: world x = 10 +
        // local x.
        Assert.Equal(10 + text.transform.localPosition.x, copy.transform.position.x);
        Assert.Null(((GameObject)null).InstantiateChild(parent));
        Assert.Equal(new[] { "Text(Clone)" }, parent.ImmediateChildren().Select(o => o.name));
        Assert.Equal(new[] { copy }, parent.ImmediateChildren().ComponentsOfType<BasicTextFormatter>());
        Assert.Equal(new[] { text }, new[] { formatter }.GameObjects());

        prefab.SetColor(new Color(1, 0, 0), true);
        Assert.Equal(new Color(1, 0, 0), text.GetColor());
        // The colour reaches the child through the recursive flag; the prefab itself has no
        // renderer, so it reports no colour.
        Assert.Null(prefab.GetColor());

        var button = new GameObject("Button").AddComponent<BoxCollider2D>();
        button.transform.parent = prefab.transform;
        prefab.SetCollidersEnabled(false);
        Assert.False(button.enabled);

        prefab.transform.SetX(5);
        prefab.transform.SetY(6, true);
        text.transform.SetZ(1);
        Assert.Equal((5f, 6f, 3f), (prefab.transform.position.x, prefab.transform.position.y, prefab.transform.position.z));
        // SetZ(1) sets the world z, and the parent sits at z 3, so local z = 1 − 3 = −2.
        Assert.Equal(-2f, text.transform.localPosition.z);
        text.transform.ScaleY(3);
        Assert.Equal((1f, 3f, 1f), (text.transform.localScale.x, text.transform.localScale.y, text.transform.localScale.z));
    }

    [Fact]
    public void Formatters_TimesAndSymbols()
    {
        Engine.Reset();
        var gameObject = new GameObject("Label");
        var mesh = gameObject.AddComponent<TextMesh>();
        var span = gameObject.AddComponent<TimeSpanTextFormatter>();
        var timer = gameObject.AddComponent<TimerTextFormatter>();
        // The formatters keep their TextMesh in a private field, so the test sets it by
        // reflection.
        typeof(TimeSpanTextFormatter).GetField("text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(span, mesh);
        typeof(TimerTextFormatter).GetField("text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(timer, mesh);

        var shown = new[] { 45f, 3725.9f, 90000f, -1f }.Select(s => { span.SetText(s); return mesh.text; });
        // Fractions are dropped (3725.9 → 1h 2m 5s). Hours do not roll over into days (90000 →
        // 25h). A negative time shows "--".
        Assert.Equal(new[] { "45s", "1h 2m 5s", "25h 0m 0s", "--" }, shown);
        span.SetText(1f, 2f);
        Assert.Equal("--", mesh.text);
        var timed = new[] { 125.9f, 3725f, 90000f }.Select(s => { timer.SetTime(s); return mesh.text; });
        // The hour field appears only from 3600 s: 125.9 → 2:05, 3725 → 1:02:05.
        Assert.Equal(new[] { "2:05", "1:02:05", "25:00:00" }, timed);

        var map = ScriptableObject.CreateInstance<SymbolMap>();
        map.Sprites.AddRange(Enumerable.Range(1, 9).Select(i => new Sprite { name = i.ToString() }));
        Assert.Equal("9", map.GetSprite(9).name);
        // Lookup is 1-based: 9 gives the ninth sprite, while 0 and 10 give null.
        Assert.Null(map.GetSprite(10));
        Assert.Null(map.GetSprite(0));
    }
}
