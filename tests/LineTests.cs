/*
 * The tests send the Line object's draw messages as JSON through Program.runLine. They then look
 * at the pooled LineRenderers and MeshRenderers under LinePool, and run frames to watch them blink
 * and return to the pool. The last two tests set colours and blinking on the markers of a loaded
 * robot. Timing asserts check both sides of a change, such as visible at 0.7 s and gone by 1.1 s,
 * so they tolerate a frame or two of drift.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LineTests
{
    // The lines and points that are spawned now.
    static T[] shown<T>()
    {
        // With false, GetComponentsInChildren leaves out inactive children, so only the pooled
        // objects that are in use now are counted.
        return GameObject.Find("LinePool").GetComponentsInChildren<T>(false);
    }

    static void startWithPools()
    {
        Sim.restart();
        // Half a second of frames runs before anything is drawn, so that the pooled objects exist.
        Program.runFrames(0.5f);
    }

    [Fact]
    public void PressLinesBlinkTheirCountThenGoBackToThePool()
    {
        startWithPools();
        Program.runLine("Line drawPressLine {\"lines\":[{\"lineinfo\":\"1,0,0,3,4,2,A,1,0.1\"},{\"lineinfo\":\"2,1,1,1,5,2,B,2,0.2\"}]}");
        LineRenderer[] lines = shown<LineRenderer>();
        Assert.Equal(2, lines.Length);
        // Both ends are raised to y 0.15, while the x and z values come from the lineinfo string.
        Assert.True(lines[0].GetPosition(0) == new Vector3(0, 0.15f, 0));
        Assert.True(lines[0].GetPosition(1) == new Vector3(3, 0.15f, 4));
        Assert.Equal(0.2f, lines[1].widthMultiplier);
        Assert.True(lines[0].material.color == Color.red);
        Assert.True(lines[1].material.color == Color.green);

        // The line is expected to blink: off at 0.5 s, on again at 1.0 s, and back in the pool by
        // 2.1 s.
        Program.runFrames(0.5f);
        Assert.False(lines[0].enabled);
        Program.runFrames(0.5f);
        Assert.True(lines[0].enabled);
        Program.runFrames(1.1f);
        Assert.Empty(shown<LineRenderer>());
    }

    [Fact]
    public void DistanceLinesShowTheirLengthForTheirSeconds()
    {
        startWithPools();
        Program.runLine("Line drawDisLine {\"lines\":[{\"lineinfo\":\"1,0,0,3,4,1,A,3,0.1\"}]}");
        LineRenderer line = shown<LineRenderer>().Single();
        // From (0,0) to (3,4) the length is 5, shown after the label as metres with two decimals.
        // The line's object sits at the midpoint (1.5, 0.15, 2).
        Assert.Equal("A:5.00m", line.GetComponent<TextMesh>().text);
        Assert.True(line.transform.position == new Vector3(1.5f, 0.15f, 2));
        Assert.True(line.material.color == Color.blue);
        Program.runFrames(0.7f);
        Assert.True(line.enabled);
        Program.runFrames(0.4f);
        Assert.Empty(shown<LineRenderer>());
    }

    [Fact]
    public void WarningPointsStayForTheirSeconds()
    {
        startWithPools();
        Program.runLine("Line drawWarningPoint {\"point\":[{\"pointinfo\":\"1,2,3,0.5,1\"}]}");
        // The point "1,2,3,0.5,1" is expected at (2, 0.5, 3), and back in the pool by 1.1 s.
        Assert.True(shown<MeshRenderer>().Single().transform.position == new Vector3(2, 0.5f, 3));
        Program.runFrames(1.1f);
        Assert.Empty(shown<MeshRenderer>());
    }

    [Fact]
    public void MoreLinesThanThePoolHoldsTakeBackTheOldestAndReleaseDespawnsAll()
    {
        startWithPools();
        // Eleven press lines, with start x from 0 to 10.
        string lines = string.Join(",", Enumerable.Range(0, 11).Select(_i => "{\"lineinfo\":\"" + _i + "," + _i + ",0," + _i + ",1,5,A,1,0.1\"}"));
        Program.runLine("Line drawPressLine {\"lines\":[" + lines + "]}");
        LineRenderer[] shownLines = shown<LineRenderer>();
        Assert.Equal(10, shownLines.Length);
        // The pool holds ten, so the first line, the one with x 0, is taken back to make room for
        // the eleventh.
        Assert.DoesNotContain(shownLines, _line => _line.GetPosition(0).x == 0);
        Assert.Contains(shownLines, _line => _line.GetPosition(0).x == 10);

        GameObject.Find("Line").GetComponent<Line>().releaseRes();
        Assert.Empty(shown<LineRenderer>());
    }

    [Fact]
    public void AMarkerLightsTakesItsColourAndBlinks()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        LineSet marker = RobotTrainerControl.getInstance.mBianHao["2-1"];
        MeshRenderer renderer = marker.GetComponent<MeshRenderer>();
        // With a second argument of 0, the marker is expected to show steadily in blue.
        marker.setLineAttribute(1, 0, (int)MHLineColor.BLUE);
        Assert.True(renderer.enabled);
        Assert.True(renderer.material.color == Color.blue);

        // With 1 the marker blinks: on at 0.5 s, off at 1.5 s, on at 2.5 s. Setting it again at
        // that point leaves it on at 3.2 s.
        marker.setLineAttribute(1, 1, (int)MHLineColor.BLUE);
        Program.runFrames(0.5f);
        Assert.True(renderer.enabled);
        Program.runFrames(1f);
        Assert.False(renderer.enabled);
        Program.runFrames(1f);
        Assert.True(renderer.enabled);
        marker.setLineAttribute(1, 1, (int)MHLineColor.BLUE);
        Program.runFrames(0.7f);
        Assert.True(renderer.enabled);

        // All zeros hide the marker within 1.1 s.
        marker.setLineAttribute(0, 0, 0);
        Program.runFrames(1.1f);
        Assert.False(renderer.enabled);
    }

    [Fact]
    public void AMarkerKeepsTheLowestColourNumberUntilItIsHidden()
    {
        Sim.restart();
        Sim.loadRobot("DaoCheRuKu");
        LineSet marker = RobotTrainerControl.getInstance.mBianHao["1-1"];
        Material material = marker.GetComponent<MeshRenderer>().material;
        marker.setLineAttribute(1, 0, (int)MHLineColor.GREED);
        // Blue comes after green in MHLineColor, so green stays; red, with the lowest number,
        // replaces it.
        marker.setLineAttribute(1, 0, (int)MHLineColor.BLUE);
        Assert.True(material.color == Color.green);
        marker.setLineAttribute(1, 0, (int)MHLineColor.RED);
        Assert.True(material.color == Color.red);

        marker.setLineAttribute(0, 0, (int)MHLineColor.RED);
        // Hiding the marker clears the colour it kept, so blue is taken afterwards.
        marker.setLineAttribute(1, 0, (int)MHLineColor.BLUE);
        Assert.True(material.color == Color.blue);
    }
}
