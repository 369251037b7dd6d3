/*
 * Checks the static Util helpers and the extension methods on strings, vectors, lists, ranges and
 * a bit mask, mostly by comparing results for fixed inputs. The World base class seeds the random
 * generator, so shuffles and coin flips repeat from run to run, and their checks concern contents
 * and rough balance. The geometry checks build small scenes with a collider, renderers and a
 * camera. The hierarchy checks build a three-level tree plus a separate object to test tag
 * searches, layer setting, message broadcast and printing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PowerTools;
using UnityEngine;
using Xunit;

public class UtilTests : World
{
    [Fact]
    public void RandomPicksAndShufflesKeepTheirInput()
    {
        // Empty inputs give the element type's default, which is null for a string array and 0 for
        // an int list.
        Assert.Null(Util.GetRandomArrayValue(new string[0]));
        Assert.Equal(0, Util.GetRandomListValue(new List<int>()));
        Assert.Contains(Util.GetRandomListValue(new List<int> { 3, 4 }), new[] { 3, 4 });
        Assert.True(Enum.IsDefined(typeof(Cannon.HitShape), Util.GetRandomEnumValue<Cannon.HitShape>()));

        List<int> list = Enumerable.Range(0, 20).ToList();
        list.Shuffle();
        // With the seed fixed, the shuffle of 20 values must change their order and, once sorted,
        // still hold 0 to 19.
        Assert.NotEqual(Enumerable.Range(0, 20), list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));
        int[] array = Enumerable.Range(0, 20).ToArray();
        Util.ShuffleArray(ref array);
        Assert.Equal(Enumerable.Range(0, 20), array.OrderBy(x => x));

        // Over 1000 flips, the head count must fall between 400 and 600.
        int heads = Enumerable.Range(0, 1000).Count(x => Util.CoinFlip());
        Assert.InRange(heads, 400, 600);
    }

    [Fact]
    public void TimeSpansReadAsText()
    {
        // The short format drops whole days, so 1 day 2:03:04 prints as 02:03:04, and it omits
        // hours when they are zero; the medium form skips zero parts, and the long form uses
        // singular or plural units and prints 0 Secs for zero.
        Assert.Equal("02:03:04", Util.GetDisplayTimeSpanShort(new TimeSpan(1, 2, 3, 4)));
        Assert.Equal("03:04", Util.GetDisplayTimeSpanShort(new TimeSpan(0, 3, 4)));
        Assert.Equal("02H 03M 04S", Util.GetDisplayTimeSpanMedium(new TimeSpan(2, 3, 4)));
        Assert.Equal("04S", Util.GetDisplayTimeSpanMedium(new TimeSpan(0, 0, 4)));
        Assert.Equal("1 Day 3 Hours", Util.GetDisplayTimeSpanLong(new TimeSpan(1, 3, 0, 0)));
        Assert.Equal("2 Mins 1 Sec", Util.GetDisplayTimeSpanLong(new TimeSpan(0, 2, 1)));
        Assert.Equal("0 Secs", Util.GetDisplayTimeSpanLong(TimeSpan.Zero));
    }

    [Fact]
    public void WrapClampSnapAndPercent()
    {
        // Wrap treats max as inclusive, so 0..3 has 4 slots: 4 wraps to 0, -1 to 3 and -6 to 2 (-6
        // + 8); in the float form the width is 4, so 5.5 gives 1.5.
        Assert.Equal(0, Util.Wrap(4, 0, 3));
        Assert.Equal(3, Util.Wrap(-1, 0, 3));
        Assert.Equal(2, Util.Wrap(-6, 0, 3));
        Assert.Equal(1.5f, Util.Wrap(5.5f, 0f, 4f), 4);
        // ClampAngle reads 350 as -10, which lies inside ±20 and is returned unchanged; 300 reads
        // as -60, is clamped to -20 and returned as 340; 30 clamps to 20.
        Assert.Equal(350f, Util.ClampAngle(350f, -20f, 20f));
        Assert.Equal(340f, Util.ClampAngle(300f, -20f, 20f));
        Assert.Equal(20f, Util.ClampAngle(30f, -20f, 20f));
        // Snap rounds to the nearest multiple, so 2.4 with step 0.5 gives 2.5; a zero step returns
        // the input, and the vector form snaps each axis by its own step (2.9→2, 3.2→4, 5.1→6).
        Assert.Equal(2.5f, Util.Snap(2.4f, 0.5f));
        Assert.Equal(2.4f, Util.Snap(2.4f, 0f));
        Assert.Equal(new Vector3(2f, 4f, 6f), Util.Snap(new Vector3(2.9f, 3.2f, 5.1f), new Vector3(2f, 4f, 3f)));
        // 0.999 shows as 99%, so the percentage is truncated rather than rounded.
        Assert.Equal("99%", Util.ToPercentString(0.999f));
    }

    [Fact]
    public void LineAndBoundsGeometry()
    {
        // (3,2) projects onto the x axis at (3,0); the segment ends at (4,0), so (9,1) clamps
        // there; and (1,3) lies a quarter of the way along a segment of length 4.
        Assert.Equal(new Vector3(3f, 0f, 0f), Util.NearestPointOnLine(Vector3.zero, new Vector3(5f, 0f, 0f), new Vector3(3f, 2f, 0f)));
        Assert.Equal(new Vector3(4f, 0f, 0f), Util.NearestPointOnFiniteLine(Vector3.zero, new Vector3(4f, 0f, 0f), new Vector3(9f, 1f, 0f)));
        Assert.Equal(0.25f, Util.GetDistanceAlongLine(Vector3.zero, new Vector3(4f, 0f, 0f), new Vector3(1f, 3f, 0f)));

        Bounds bounds = new Bounds(Vector3.one, new Vector3(2f, 2f, 2f));
        Vector3 inside = Util.GetRandomPositionWithinBounds(bounds);
        // ClosestPoint returns a point unchanged when it lies inside the bounds, which shows that
        // the random point is within them.
        Assert.Equal(inside, bounds.ClosestPoint(inside));

        GameObject box = new GameObject("Box", typeof(BoxCollider));
        box.transform.position = new Vector3(10f, 0f, 0f);
        box.transform.localScale = new Vector3(2f, 2f, 2f);
        // A box collider of default unit size, scaled by 2 at x=10, spans 9 to 11, so the closest
        // point to x=20 is x=11.
        Assert.Equal(new Vector3(11f, 0f, 0f), Util.GetClosestPositionToBoxCollider(box.GetComponent<BoxCollider>(), new Vector3(20f, 0f, 0f)));
        Vector3 random = Util.GetRandomPositionWithinBoxCollider(box.GetComponent<BoxCollider>());
        Assert.InRange(random.x, 9f, 11f);

        GameObject parent = new GameObject("Parent", typeof(MeshRenderer));
        parent.GetComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, Vector3.one);
        GameObject child = new GameObject("Child", typeof(MeshRenderer));
        child.transform.SetParent(parent.transform);
        child.GetComponent<MeshRenderer>().bounds = new Bounds(new Vector3(3f, 0f, 0f), Vector3.one);
        Bounds all = new Bounds();
        // The renderers span -0.5 to 0.5 and 2.5 to 3.5 on x, so a combined width of 4 shows that
        // the child's renderer was included.
        Util.CalculateGameObjectBounds(parent, ref all, false);
        Assert.Equal(new Vector3(4f, 1f, 1f), all.size);

        Camera camera = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = new Vector3(0f, 0f, -10f);
        float fov = Util.CalculateFOVEncompassingTwoPositions(camera, new Vector3(-10f, 0f, 0f), new Vector3(10f, 0f, 0f), false);
        Assert.Equal(1.7f * 45f, fov, 3);
    }

    /// <summary>
    /// Receiver adds its object name and the argument to a static list, so a broadcast across the
    /// whole scene can be traced in order.
    /// </summary>
    class Receiver : MonoBehaviour
    {
        public static List<string> s_heard = new List<string>();

        void Ping(string value)
        {
            s_heard.Add(name + value);
        }
    }

    [Fact]
    public void HierarchyHelpers()
    {
        GameObject root = new GameObject("Root", typeof(Receiver)) { tag = "Player" };
        GameObject child = new GameObject("Child", typeof(Receiver)) { tag = "Player" };
        child.transform.SetParent(root.transform);
        GameObject grandChild = new GameObject("GrandChild", typeof(Receiver));
        grandChild.transform.SetParent(child.transform);
        // This object also carries a Receiver but is missing from the expected heard list, so the
        // broadcast leaves it out.
        new GameObject("EventSystem", typeof(Receiver));

        List<GameObject> tagged = new List<GameObject>();
        // The search includes root itself and skips the untagged grandchild.
        Util.GetAllChildGameObjectsWithTag(root, ref tagged, "Player");
        Assert.Equal(new[] { root, child }, tagged);

        Util.SetLayerRecursively(root, 5);
        Assert.Equal(5, grandChild.layer);
        // The child has its own Receiver, yet root's is returned, so the search starts above the
        // transform it is given.
        Assert.Equal(root.GetComponent<Receiver>(), Util.FindComponentInParent<Receiver>(grandChild.transform.parent));

        Receiver.s_heard.Clear();
        Util.BroadcastAllGameObjects("Ping", "!");
        Assert.Equal(new[] { "Root!", "Child!", "GrandChild!" }, Receiver.s_heard);

        Assert.Contains("Root\n  Child\n    GrandChild\n", Output(Util.PrintSceneHierarchy));

        // Ignoring case, male parses to MALE; the case-sensitive parse fails and leaves UNKNOW in
        // the out value.
        Assert.True(Util.TryParseEnum("male", false, out Gender gender));
        Assert.Equal(Gender.MALE, gender);
        Assert.False(Util.TryParseEnum("male", true, out gender));
        Assert.Equal(Gender.UNKNOW, gender);
    }

    [Fact]
    public void StringVectorAndListExtensions()
    {
        Assert.Equal("ababab", "ab".Multiply(3));
        Assert.Equal("abc", " a b\tc ".RemoveWhitespace());
        // Only a double slash starts a comment, so a single division slash stays and a path with
        // no marker is returned whole.
        Assert.Equal("x = 1; ", "x = 1; // one".RemoveSingleLineComments());
        Assert.Equal("a = b / c; ", "a = b / c; // half".RemoveSingleLineComments());
        Assert.Equal("path/to/x", "path/to/x".RemoveSingleLineComments());
        Assert.Equal("heLLo", "hello".ReplaceAt(2, 2, "LL"));
        // A length that runs past the end is cut short, so replacing 9 characters from index 2
        // leaves he plus X.
        Assert.Equal("heX", "hello".ReplaceAt(2, 9, "X"));

        Vector3 v = new Vector3(1f, 2f, 3f);
        Assert.Equal(new Vector3(9f, 2f, 0f), v.WithX(9f).WithZ(0f));
        // Null arguments keep the existing component.
        Assert.Equal(new Vector3(1f, 5f, 3f), v.Change(null, 5f));
        Assert.Equal(new Vector3(4f, 2f, 0.5f), v.Change(4, null, 0.5));
        // Only the largest axis is kept, and on a tie between x and y, x wins.
        Assert.Equal(new Vector3(0f, 0f, 3f), v.GetLongestDimension());
        Assert.Equal(new Vector3(2f, 0f, 0f), new Vector3(2f, 2f, 1f).GetLongestDimension());
        // The unit vector is returned and the original length comes back through out.
        Assert.Equal(new Vector3(0f, 1f, 0f), new Vector3(0f, 4f, 0f).NormalizeMagnitude(out float magnitude));
        Assert.Equal(4f, magnitude);
        // The bounds enclosing two points are centered on their midpoint.
        Bounds enclosing = new[] { Vector3.zero, new Vector3(2f, -2f, 0f) }.GetEnclosingBounds();
        Assert.Equal(new Vector3(1f, -1f, 0f), enclosing.center);

        List<int> list = new List<int> { 1, 2, 3 };
        Assert.Equal(3, list.GetLast());
        // Resize trims from the end and pads with default values.
        list.Resize(1);
        Assert.Equal(new[] { 1 }, list);
        list.Resize(3);
        Assert.Equal(new[] { 1, 0, 0 }, list);
    }

    [Fact]
    public void RangesAndBitMasks()
    {
        MinMaxRange range = new MinMaxRange(20f, 40f);
        // 5 is halfway through 0..10 and maps to 30 in 20..40; 50 lies beyond the input range and
        // is clamped to 40.
        Assert.Equal(30f, range.Remap(5f, new MinMaxRange(0f, 10f)));
        Assert.Equal(40f, range.Remap(50f, new MinMaxRange(0f, 10f)));
        Assert.Equal(20f, range.Clamp(3f));
        Assert.True(range.Within(40f));
        Assert.False(range.Within(41f));
        // A zero-width range gives 0 from InverseLerp.
        Assert.Equal(0f, new MinMaxRange(2f, 2f).InverseLerp(5f));
        Assert.True(new MinMaxRange(0f, 0f).IsZero());
        // Over 200 draws from 1.5..3.2, every integer falls within 1 to 3.
        Assert.All(Enumerable.Range(0, 200).Select(x => new MinMaxRange(1.5f, 3.2f).GetRandomInt()), x => Assert.InRange(x, 1, 3));

        BigBadBitMask mask = new BigBadBitMask();
        mask.SetAt(1, true);
        // Bit 70 lands in the third word, so the array grows to three entries, and clearing it
        // later leaves that word at 0.
        mask.SetAt(70, true);
        Assert.Equal(3, mask.m_masks.Length);
        Assert.True(mask.GetAt(70));
        Assert.False(mask.GetAt(6));
        // The string starts at bit 0, so setting only bit 1 among the low bits gives 01.
        Assert.Equal("01", mask.ToString().Substring(0, 2));
        mask.SetAt(70, false);
        Assert.Equal(0, mask.m_masks[2]);
        mask.SetAt(31, true);
        Assert.True(mask.GetAt(31));
        mask.Clear();
        Assert.DoesNotContain('1', mask.ToString());
    }
}
