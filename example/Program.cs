// The host: does Unity's part, creating what the scenes held and running the frames, and the platform's part,
// delivering its messages read from standard input as lines "ObjectName method [argument]"
// ("wait S" runs S seconds of frames); at the end it prints the scene tree.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Program
{
    const float mFRAME_TIME = 0.02f;

    public static void Main(string[] _args)
    {
        start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            runLine(line);
        }
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            printTree(root.transform, "");
        }
    }

    // The first scene's object switches to "RobotTest", whose root object starts the rest on the first frame.
    public static void start()
    {
        new GameObject("MainScene").AddComponent<MainScene>().start();
        new GameObject("RobotTrainerControl").AddComponent<RobotTrainerControl>();
        runFrames(mFRAME_TIME);
    }

    public static void runLine(string _line)
    {
        string[] words = _line.Trim().Split(' ', 3);
        if (words[0] == "wait")
        {
            runFrames(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        if (words.Length > 1)
        {
            GameObject.Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
        }
        runFrames(mFRAME_TIME);
    }

    // Frames run at their own pace, so that the program's network requests have time to come back.
    public static void runFrames(float _seconds)
    {
        for (float time = 0; time < _seconds - mFRAME_TIME / 2; time += mFRAME_TIME)
        {
            Engine.RunFrame(mFRAME_TIME);
            Thread.Sleep(TimeSpan.FromSeconds(mFRAME_TIME));
        }
    }

    static void printTree(Transform _transform, string _indent)
    {
        Console.WriteLine(_indent + _transform.name + (_transform.gameObject.activeSelf ? "" : " (inactive)") + " " + _transform.position);
        foreach (Transform child in _transform)
        {
            printTree(child, _indent + "  ");
        }
    }
}
