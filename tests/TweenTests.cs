// The tween demos kept in the project, in a scene of the few objects they look for.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Kit;

/// <summary>
/// Builds a small scene holding the tween demo components, loads it, then advances time in steps
/// and checks the button, sphere and cancel component at each checkpoint. Each check depends on the
/// total time elapsed, so the Run calls must keep their order and lengths.
/// </summary>
public class TweenTests : GameTest
{
    [Fact]
    public void The_tween_demos_move_rotate_scale_and_cancel_their_objects()
    {
        UIExampleCS ui = null;
        TempTestingCancel cancel = null;
        GameObject sphere = null;
        // The captured locals are set only when this setup runs.
        Host.RegisterScene("TweenDemos", 9, () =>
        {
            GameObject button = Ui("Button", Ui("Canvas", null).transform);
            button.AddComponent<Image>();
            ui = Go("UIExample").AddComponent<UIExampleCS>();
            // The cast throws unless the button's transform is a RectTransform.
            ui.button = (RectTransform)button.transform;
            cancel = Go("Cancel").AddComponent<TempTestingCancel>();
            sphere = Go("Sphere1");
            Go("Rigidbody").AddComponent<TestingRigidbodyCS>();
        });
        Load("TweenDemos");
        Run(1f);
        Assert.Equal(200f, ui.button.anchoredPosition.x);
        Assert.InRange(ui.button.anchoredPosition.y, 95f, 100f);
        Assert.Equal(1f, ui.transform.position.y, 3);
        Assert.Equal(Color.green.g, ui.button.GetComponent<Image>().color.g, 3);
        Assert.Equal(270f, sphere.transform.eulerAngles.z, 1);
        Assert.True(cancel.isTweening);
        Run(1f);
        Assert.InRange(ui.button.localPosition.y, -100f, -99f);
        Run(2f);
        Assert.Equal(2f, ui.button.localScale.x, 3);
        Assert.Equal(90f, ui.button.eulerAngles.z, 1);
        // Elapsed time totals 5.1 seconds after this step.
        Run(1.1f);
        Assert.Equal(0f, ui.button.localRotation.z, 3);
        Vector3 before = sphere.transform.position;
        Run(0.3f);
        Vector3 after = sphere.transform.position;
        Assert.True(after.x > before.x && after.x <= 2f);
        // Equal ratios x/2 and z/7 place the sphere on the line from the origin toward x 2, z 7;
        // for example, x 1 requires z 3.5.
        Assert.Equal(after.x / 2f, after.z / 7f, 3);
        cancel.tweenOverride = true;
        // The short run gives the component time to act on the flag before isTweening is read.
        Run(0.1f);
        Assert.False(cancel.isTweening);
    }
}
