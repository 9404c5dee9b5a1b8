// The start: does the engine's part of starting the game. It registers the scenes that have
// scripts here, built as their scene files would hold them, loads the one named by the argument
// (default Intro), then takes each line of standard input as one tap: the message it names is sent
// to the scene's objects. After each line it runs one second of frames and prints the state.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Register();
        Application.LoadLevel(args.Length > 0 ? args[0] : "Intro");
        Step();
        for (string line; (line = Console.ReadLine()) != null; Step())
        {
            if (line == "") continue;
            Console.WriteLine("> " + line);
            Tap(line);
        }
    }

    /// <summary>Sends the message to the scene's active objects, as a tapped button does.</summary>
    public static void Tap(string message)
    {
        foreach (var g in Engine.Objects.ToArray()) if (g.activeInHierarchy) g.SendMessage(message);
    }

    public static void Register()
    {
        Engine.Scenes["Intro"] = BuildIntro;
        Engine.Scenes["Flappy"] = BuildFlappy;
    }

    static void Step()
    {
        Engine.Run(1f);
        Console.WriteLine("== level " + Application.loadedLevelName + " at " + Time.time + " s");
        Console.WriteLine("active: " + string.Join(", ", Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.name)));
        foreach (var label in Engine.Objects.SelectMany(g => g.GetComponents<UILabel>()))
            Console.WriteLine("label " + label.gameObject.name + ": " + label.text?.Replace("\n", "\\n"));
    }

    static void BuildIntro()
    {
        BuildCamera();
        var logo = new GameObject("logo");
        logo.AddComponent<IntroAnimationController>().angles.AddRange(new[] { Quaternion.Euler(-60, 10, 0), Quaternion.Euler(-80, -10, 0) });
        logo.AddComponent<LogoMovement>().logo = logo;

        var b = new GameObject("IntroButtons").AddComponent<IntroButtons>();
        b.logo = logo;
        Wire(b);
        foreach (var button in new[] { b.videoButton, b.startButton, b.lifeExtenderButton, b.debugButton, b.storeBtn1, b.storeBtn2, b.closeBtn })
            button.AddComponent<BoxCollider>();
        foreach (var part in new[] { b.winLabel, b.winLabel1, b.storeBtn1, b.storeBtn2, b.closeBtn, b.winOwl, b.winBurst, b.confetti, b.explosion })
            part.transform.SetParent(b.winDialog.transform);
        foreach (var hidden in new[] { b.buyDialog, b.infoDialog, b.upsellDialog, b.winDialog, b.winLabel1, b.storeBtn1, b.storeBtn2, b.closeBtn, b.winOwl, b.winBurst, b.confetti, b.explosion })
            hidden.SetActive(false);
        b.priceField.transform.SetParent(b.buyDialog.transform);
        b.lifeExtenderLabel.transform.SetParent(b.lifeExtenderButton.transform);
        b.explosion.AddComponent<UISprite>().spriteName = "explosion";
        for (int i = 1; i <= 8; i++)
        {
            var frame = new GameObject("explode-0" + i);
            frame.transform.SetParent(b.explosion.transform);
            frame.AddComponent<UISprite>().spriteName = frame.name;
        }

        var trail = new GameObject("trail");
        trail.AddComponent<LineRenderer>();
        trail.AddComponent<LinesHandler>();
    }

    static void BuildFlappy()
    {
        BuildCamera();
        Wire(new GameObject("FlappyGenerate").AddComponent<FlappyGenerate>());
    }

    static void BuildCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
    }

    /// <summary>Sets each unset object, label and clip field of the script to one of its own; art is a named blank.</summary>
    static void Wire(MonoBehaviour script)
    {
        foreach (var field in script.GetType().GetFields().Where(f => f.GetValue(script) == null))
        {
            if (field.FieldType == typeof(GameObject)) field.SetValue(script, new GameObject(field.Name));
            else if (field.FieldType == typeof(UILabel)) field.SetValue(script, new GameObject(field.Name).AddComponent<UILabel>());
            else if (field.FieldType == typeof(AudioClip)) field.SetValue(script, new AudioClip(field.Name));
        }
    }
}
