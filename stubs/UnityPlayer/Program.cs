// Stand-in for the Unity player: creates the AppLoader component and runs frames until Application.Quit().
// Each typed line is a click on the control with that text; -editor runs as in the editor.
using System;
using System.Threading;
using UnityEngine;

class Program
{
    static void Main(string[] args)
    {
        Application.isEditor = Array.IndexOf(args, "-editor") >= 0;
        new GameObject("AppLoader").AddComponent<AppLoader>();
        new Thread(delegate () {
            string line;
            while ((line = Console.ReadLine()) != null) {
                GUI.Click(line.Trim());
            }
        }) { IsBackground = true }.Start();
        while (!Player.quit) {
            Player.Frame();
            Thread.Sleep(20);
        }
    }
}
