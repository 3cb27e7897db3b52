// Plays Unity's part in loading the scene: creates its objects, sets their serialized fields by
// reflection, and hands the panel's typing and clicks to its controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Act looks a typed name up in Fields, then Toggles, then Buttons, so each name must be unique
    /// across all three.
    /// </summary>
    public class Scene
    {
        public readonly TxtController Controller;
        public readonly Simulation Simulation;
        public readonly CodeControl Panel;
        public readonly TextMeshProUGUI IpText;
        public readonly Dictionary<string, TMP_InputField> Fields = new Dictionary<string, TMP_InputField>();
        public readonly Dictionary<string, Toggle> Toggles = new Dictionary<string, Toggle>();
        public readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
        private readonly Dictionary<string, Action> _clicks;

        public Scene()
        {
            // Each AddComponent below registers its component in the engine's list. Clearing the
            // list first leaves only this scene's behaviours, which get Start on the next frame
            // and Update on every frame.
            EngineLoop.Reset();
            this.IpText = new GameObject().AddComponent<TextMeshProUGUI>();
            this.Controller = new GameObject().AddComponent<TxtController>();
            Set(this.Controller, "_ipText", this.IpText);
            this.Simulation = new GameObject().AddComponent<Simulation>();
            this.Panel = new GameObject().AddComponent<CodeControl>();
            Set(this.Panel, "_simulation", this.Simulation);
            foreach (string name in new[] { "hTicks", "hPace", "vTicks", "vPace", "rTicks", "rPace" })
            {
                GameObject field = new GameObject();
                this.Fields[name] = field.AddComponent<TMP_InputField>();
                // The panel's field gets the GameObject, not the input field, while Fields keeps
                // the component for Act to type into.
                Set(this.Panel, "_" + name, field);
            }
            foreach (string name in new[] { "hOut", "vDown", "rLeft" })
            {
                this.Toggles[name] = new GameObject().AddComponent<Toggle>();
                Set(this.Panel, "_" + name, this.Toggles[name]);
            }
            // Buttons is built from these keys, so every button that Act finds has a click here.
            this._clicks = new Dictionary<string, Action> {
                { "run", this.Panel.OnRunCommit },
                { "grip", this.Panel.Grip },
                { "release", this.Panel.Release },
                { "homing", this.Panel.Homing },
                { "parking", this.Panel.Parking },
                { "disconnect", this.Controller.ShutDownCommunication }
            };
            foreach (string name in this._clicks.Keys)
            {
                this.Buttons[name] = new GameObject().AddComponent<Button>();
            }
            // The panel's controls: its fields, toggles and buttons, but not disconnect.
            Set(this.Simulation, "_controls", this.Fields.Values.Concat<Selectable>(this.Toggles.Values)
                .Concat(this.Buttons.Values.Take(5)).ToArray());
        }

        /// <summary>
        /// Does one panel action, as typed: "FIELD TEXT", "TOGGLE on|off" or "BUTTON". Returns what
        /// the panel shows after it.
        /// </summary>
        public string Act(string line)
        {
            // For "hTicks  120" the name is "hTicks" and the value "120", with the spaces trimmed.
            // An empty line gives the name "", which is reported as unknown.
            string name = line.Trim().Split(' ')[0];
            string value = line.Trim().Substring(name.Length).Trim();
            Selectable control = this.Fields.GetValueOrDefault(name) ?? (Selectable)this.Toggles.GetValueOrDefault(name)
                ?? this.Buttons.GetValueOrDefault(name);
            if (control == null)
            {
                return "unknown: " + name;
            }
            // Simulation's DeactivateAll clears interactable on every control in its list, so
            // while it is off the panel refuses typing and clicks. Disconnect is not in that list
            // and stays clickable.
            if (!control.interactable)
            {
                return "refused: " + name + " is not interactable";
            }
            if (control is TMP_InputField field)
            {
                field.text = value;
                return name + " = " + field.text;
            }
            if (control is Toggle toggle)
            {
                // Only the exact word "on" turns the toggle on; "On", "yes" or no value turns it
                // off.
                toggle.isOn = value == "on";
                return name + (toggle.isOn ? " on" : " off");
            }
            this._clicks[name]();
            // After run, the reply lists every field as name=text, for example "hTicks=120
            // hPace=50 ..."; any other button gives "NAME pressed".
            return name == "run" ? string.Join(" ", this.Fields.Select(f => f.Key + "=" + f.Value.text)) : name + " pressed";
        }

        private static void Set(object target, string field, object value)
        {
            // GetField looks only for a non-public instance field of that name on the target's
            // type. If there is none it returns null, and SetValue then throws a
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
