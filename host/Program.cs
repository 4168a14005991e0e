using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: lays out the main scene that Unity would load from its scene file, then hands
/// standard input to the player loop.
/// </summary>
public static class Program
{
    public static void Main()
    {
        LayOutScene();
        PlayerLoop.Run(Console.In);
    }

    public static void LayOutScene()
    {
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("SceneCamera").AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Scene").AddComponent<SceneLoop>();
        GameObject singleton = new GameObject("Singleton");
        singleton.AddComponent<Singleton>();
        singleton.AddComponent<IAPManager>();
    }
}
