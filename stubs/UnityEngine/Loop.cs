// Stand-in for Unity's player loop and the phone's input: runs frames of 1/60 s and reads the typed
// commands (click, down, up, drag, enddrag, touch, move, release, key, wait, show, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has a Canceled phase; this stub has none, so a finger only leaves through Ended.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static List<Touch> s_Touches = new List<Touch>();
        internal static bool s_MouseDown;
        internal static bool s_MouseHeld;
        internal static bool s_AnyKeyDown;
        internal static KeyCode s_Key;
        internal static float s_MouseX;
        internal static float s_MouseY;
        internal static bool s_OverUI;

        public static int touchCount { get { return s_Touches.Count; } }
        public static bool anyKeyDown { get { return s_AnyKeyDown; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }
        /// <summary>
        /// Only button 0 can be down here; Unity also reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && s_Key == key; }

        public static float GetAxis(string axisName)
        {
            // Any axis other than the two mouse axes gives 0 here, where Unity throws an
            // ArgumentException for an axis that is not set up.
            return axisName == "Mouse X" ? s_MouseX : axisName == "Mouse Y" ? s_MouseY : 0;
        }

        /// <summary>After a frame: presses end, a resting finger is Stationary, a lifted one is gone.</summary>
        internal static void EndFrame()
        {
            s_MouseDown = s_MouseHeld = s_AnyKeyDown = s_OverUI = false;
            s_Key = KeyCode.None;
            s_MouseX = s_MouseY = 0;
            s_Touches = s_Touches.Where(t => t.phase != TouchPhase.Ended)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
        }
    }

    public static class PlayerLoop
    {
        internal static bool s_Quit;
        private static List<Action> s_NextFrame = new List<Action>();

        /// <summary>Runs the action at the start of the next frame.</summary>
        internal static void Later(Action action)
        {
            s_NextFrame.Add(action);
        }

        /// <summary>Sets every part of the stand-in back: scene, time, input, ads, store, prefs.</summary>
        public static void Reset()
        {
            Scene.Reset();
            Physics.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Random.Reset();
            com.cocoa.ad.game.GGame.Reset();
            Purchasing.TestStore.Reset();
            Time.time = 0;
            Input.EndFrame();
            Input.s_Touches.Clear();
            s_NextFrame = new List<Action>();
            s_Quit = false;
        }

        /// <summary>Reads one command a line until quit, the end of input or Application.Quit.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!s_Quit && (line = input.ReadLine()) != null)
            {
                Command(line);
            }
            PlayerPrefs.Save();
        }

        public static void Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "click":
                    string name = rest;
                    int nth = 1;
                    if (words.Length > 2 && int.TryParse(words[words.Length - 1], out int n))
                    {
                        nth = n;
                        name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
                    }
                    Frame(() => OnUI(name, nth, go =>
                    {
                        Input.s_MouseDown = Input.s_AnyKeyDown = true;
                        // Unity's EventTrigger would also get PointerClick on a click; this stub
                        // fires only PointerDown and PointerUp.
                        Fire(go, EventTriggerType.PointerDown);
                        Fire(go, EventTriggerType.PointerUp);
                        Button button = go.GetComponent<Button>();
                        Toggle toggle = go.GetComponent<Toggle>();
                        if (button != null && button.interactable)
                        {
                            button.onClick.Invoke();
                        }
                        else if (button == null && toggle != null)
                        {
                            toggle.isOn = !toggle.isOn;
                            toggle.onValueChanged.Invoke(toggle.isOn);
                        }
                    }));
                    break;
                case "down":
                    Frame(() => OnUI(rest, 1, go =>
                    {
                        Input.s_MouseDown = Input.s_MouseHeld = Input.s_AnyKeyDown = true;
                        Fire(go, EventTriggerType.PointerDown);
                    }));
                    break;
                case "up":
                    Frame(() => OnUI(rest, 1, go => Fire(go, EventTriggerType.PointerUp)));
                    break;
                case "drag":
                    string dragged = string.Join(" ", words.Skip(1).Take(words.Length - 3));
                    Frame(() => OnUI(dragged, 1, go =>
                    {
                        Input.s_MouseHeld = true;
                        Input.s_MouseX = Number(words[words.Length - 2]);
                        Input.s_MouseY = Number(words[words.Length - 1]);
                        Fire(go, EventTriggerType.Drag);
                    }));
                    break;
                case "enddrag":
                    Frame(() => OnUI(rest, 1, go => Fire(go, EventTriggerType.EndDrag)));
                    break;
                case "touch":
                    // The new finger always has fingerId 0 and replaces any finger already down,
                    // where Unity gives each finger its own id.
                    Input.s_Touches = new List<Touch> { new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Began } };
                    Input.s_MouseDown = Input.s_AnyKeyDown = true;
                    Frame(null);
                    break;
                case "move":
                case "release":
                    if (Input.s_Touches.Count == 0)
                    {
                        Console.WriteLine("no finger is down");
                    }
                    else
                    {
                        Touch t = Input.s_Touches[0];
                        t.phase = words[0] == "move" ? TouchPhase.Moved : TouchPhase.Ended;
                        t.position = words[0] == "move" ? new Vector2(Number(words[1]), Number(words[2])) : t.position;
                        Input.s_Touches[0] = t;
                    }
                    Frame(null);
                    break;
                case "key":
                    if (Enum.TryParse(rest, out KeyCode key))
                    {
                        Input.s_Key = key;
                        Input.s_AnyKeyDown = true;
                    }
                    else
                    {
                        Console.WriteLine("no such key: " + rest);
                    }
                    Frame(null);
                    break;
                case "wait":
                    int frames = Math.Max(1, (int)Math.Round(Number(rest) * 60));
                    for (int i = 0; i < frames && !s_Quit; i++)
                    {
                        Frame(null);
                    }
                    break;
                case "show":
                    Frame(Show);
                    break;
                case "quit":
                    s_Quit = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + line.Trim());
                    break;
            }
            PlayerPrefs.Save();
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>One frame: queued messages, the command's UI action, then the scene's lifecycle.</summary>
        private static void Frame(Action ui)
        {
            // What the messages and the command create gets its first Update next frame.
            MonoBehaviour[] present = Scene.s_Behaviours.ToArray();
            List<Action> due = s_NextFrame;
            s_NextFrame = new List<Action>();
            foreach (Action action in due)
            {
                Scene.Guard(action);
            }
            if (ui != null)
            {
                Scene.Guard(ui);
            }
            Scene.Update(present);
            Time.time += Time.deltaTime;
            Input.EndFrame();
        }

        private static void OnUI(string name, int nth, Action<GameObject> act)
        {
            // The target is picked by name and index among active objects, not by a raycast from a
            // screen position as Unity's event system does.
            GameObject go = Scene.Walk().Where(g => g.name == name && g.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
            if (go == null)
            {
                Console.WriteLine("no active object named " + name);
                return;
            }
            Input.s_OverUI = true;
            act(go);
        }

        private static void Fire(GameObject go, EventTriggerType type)
        {
            foreach (EventTrigger trigger in go.m_Components.OfType<EventTrigger>().ToList())
            {
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList())
                {
                    // Callbacks get a plain BaseEventData, where Unity passes a PointerEventData
                    // for pointer events.
                    entry.callback.Invoke(new BaseEventData());
                }
            }
        }

        /// <summary>Prints the active UI under Canvas, one line an object, in hierarchy order.</summary>
        private static void Show()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
            {
                return;
            }
            foreach (GameObject go in Scene.Walk(canvas).Where(g => g.activeInHierarchy))
            {
                Button button = go.GetComponent<Button>();
                Toggle toggle = go.GetComponent<Toggle>();
                Slider slider = go.GetComponent<Slider>();
                Text text = go.GetComponent<Text>();
                if (button != null) Console.WriteLine("[" + go.name + "]" + (button.interactable ? "" : " off"));
                if (toggle != null) Console.WriteLine(go.name + ": " + (toggle.isOn ? "on" : "off"));
                if (slider != null) Console.WriteLine(go.name + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                if (text != null) Console.WriteLine(go.name + ": " + text.text);
            }
        }
    }
}
