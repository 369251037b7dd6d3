/*
 * Exercises the UI helpers: how a button looks when pressed, its click sound, listeners that turn
 * button and toggle events into messages named after the control, and GameObject extensions for
 * broadcasting, resizing children and getting components. A nested Menu component records each
 * message it receives, so the tests compare its list with the expected order. Objects are built
 * inactive with Make and Assets.Child and then activated, so their components wake as they would
 * in a loaded scene.
 */
using System.Collections.Generic;
using MessengerExtensions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : World
{
    /// <summary>
    /// Handler names are On plus the control name plus the event, which is how the Play button and
    /// the Mute toggle reach them; Count prefixes the object's name so the broadcast test can see
    /// which object answered.
    /// </summary>
    class Menu : MonoBehaviour
    {
        public List<string> m_heard = new List<string>();

        void OnPlayClicked(Button button) { m_heard.Add("clicked " + button.name); }
        void OnMuteChanged(bool value) { m_heard.Add("mute " + value); }
        void OnDone() { m_heard.Add("done"); }
        void Count(int a, string b) { m_heard.Add(name + a + b); }
    }

    [Fact]
    public void ButtonsLookPressedPlayTheirSoundAndSendNamedMessages()
    {
        GameObject audio = Make("Audio", typeof(AudioManager));
        // The click cue exists before activation; a ClickNormalSource appearing under Audio is how
        // the test sees that a button played its sound.
        Assets.Cue("ClickNormal", 0.5f, false, audio.transform);
        audio.SetActive(true);

        GameObject menu = Make("Menu", typeof(ButtonListener), typeof(Menu));
        GameObject panel = Assets.Child(menu.transform, "Panel");
        GameObject play = Assets.Child(panel.transform, "Play", typeof(Image), typeof(Button), typeof(Shadow), typeof(ButtonEffects));
        play.GetComponent<ButtonEffects>().Set("m_colorTarget", play.GetComponent<Image>()).Set("m_downColor", Color.red)
            .Set("m_nonInteractableColor", Color.black).Set("m_shadowTarget", play.GetComponent<Shadow>()).Set("m_scaleTarget", play.transform);
        Toggle mute = Assets.Child(panel.transform, "Mute", typeof(Toggle)).GetComponent<Toggle>();
        panel.SetActive(false);
        menu.SetActive(true);
        panel.SetActive(true);
        Engine.Frame(0.1f);

        ButtonEffects effects = play.GetComponent<ButtonEffects>();
        // Pointer down sets the down color, shrinks the scale to 0.95 and moves the shadow, and
        // the button stays red while held through a frame.
        effects.OnPointerDown(null);
        Assert.Equal(Color.red, play.GetComponent<Image>().color);
        Assert.Equal(new Vector3(0.95f, 0.95f, 0.95f), play.transform.localScale);
        Assert.Equal(new Vector2(0.5f, -0.5f), play.GetComponent<Shadow>().effectDistance);
        Engine.Frame(0.1f);
        Assert.Equal(Color.red, play.GetComponent<Image>().color);
        // Leaving while held restores white and re-entering restores red, so the look depends on
        // being both pressed and hovered.
        effects.OnPointerExit(null);
        Assert.Equal(Color.white, play.GetComponent<Image>().color);
        effects.OnPointerEnter(null);
        Assert.Equal(Color.red, play.GetComponent<Image>().color);
        effects.OnPointerUp(null);
        Assert.Equal(Vector3.one, play.transform.localScale);

        // Two taps in the same frame give one click message, while a tap one frame later is heard
        // again.
        Engine.Tap(play);
        Engine.Tap(play);
        Assert.Equal(new[] { "clicked Play" }, menu.GetComponent<Menu>().m_heard);
        Assert.NotNull(audio.transform.Find("ClickNormalSource"));
        Engine.Frame(0.1f);
        Engine.Tap(play);
        // Setting isOn fires the toggle's value event, which is heard as mute True.
        mute.isOn = true;
        Assert.Equal(new[] { "clicked Play", "clicked Play", "mute True" }, menu.GetComponent<Menu>().m_heard);

        // After the button is made non-interactable, the next frame shows the non-interactable
        // color.
        play.GetComponent<Button>().interactable = false;
        Engine.Frame(0.1f);
        Assert.Equal(Color.black, play.GetComponent<Image>().color);

        // After ClearAll, invoking onClick reaches no handler, so the count stays at 3.
        menu.GetComponent<ButtonListener>().ClearAll();
        play.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(3, menu.GetComponent<Menu>().m_heard.Count);

        // A button named Button maps to a handler that Menu lacks, so registering it logs nothing
        // when clicked.
        Button misnamed = Assets.Child(menu.transform, "Button", typeof(Button)).GetComponent<Button>();
        menu.GetComponent<ButtonListener>().RegisterButtonListener(misnamed);
        misnamed.onClick.Invoke();
        Assert.Equal(3, menu.GetComponent<Menu>().m_heard.Count);
    }

    [Fact]
    public void BroadcastsReachParentsAndInactiveChildren()
    {
        GameObject root = Make("Root", typeof(Menu));
        GameObject child = Assets.Child(root.transform, "Child", typeof(Menu), typeof(AnimationEventBroadcaster));
        GameObject hidden = Assets.Child(child.transform, "Hidden", typeof(Menu));
        hidden.SetActive(false);
        root.SetActive(true);

        // The broadcast reaches the child and the root above it but not the inactive grandchild,
        // whose list later holds only its Count entry.
        child.GetComponent<AnimationEventBroadcaster>().Broadcast("OnDone");
        Assert.Equal(new[] { "done" }, root.GetComponent<Menu>().m_heard);
        Assert.Equal(new[] { "done" }, child.GetComponent<Menu>().m_heard);

        // SendMessageToAll reaches the inactive grandchild, SendMessageUpwardsToAll climbs from it
        // to the root, and BroadcastToAll from the child covers the child itself; the name
        // prefixes show who answered.
        root.SendMessageToAll("Count", 1, "a");
        Assert.Equal(new[] { "Hidden1a" }, hidden.GetComponent<Menu>().m_heard);
        hidden.SendMessageUpwardsToAll("Count", 2, "b");
        Assert.Equal(new[] { "done", "Root1a", "Root2b" }, root.GetComponent<Menu>().m_heard);
        child.BroadcastToAll("Count", 3, "c");
        Assert.Equal(new[] { "done", "Child1a", "Child2b", "Child3c" }, child.GetComponent<Menu>().m_heard);
    }

    [Fact]
    public void ChildrenAreResizedDestroyedAndComponentsMadeOnce()
    {
        GameObject list = new GameObject("List");
        GameObject item = Make("Item", typeof(Image));
        // Growing clones the template up to the count, and shrinking destroys the extras; Unity
        // destroys objects at the end of a frame, which is why a frame runs before each count.
        list.ResizeChildren(3, item);
        Assert.Equal(3, list.transform.childCount);
        Assert.Equal("Item(Clone)", list.transform.GetChild(2).name);
        list.ResizeChildren(1, item);
        Engine.Frame(0.1f);
        Assert.Equal(1, list.transform.childCount);
        list.DestroyChildren();
        Engine.Frame(0.1f);
        Assert.Equal(0, list.transform.childCount);

        // A second call returns the existing Image instead of adding another.
        Image image = list.GetOrCreateComponent<Image>();
        Assert.Equal(image, list.GetOrCreateComponent<Image>());
        Assert.Single(list.GetComponents<Image>());
    }
}
