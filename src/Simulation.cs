using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The simulated 3-axis arm. Motors 1-3 are rotation, vertical and horizontal; each axis stands
/// between 0, at its limit switch, and its end. A positive pace moves left, down and out.
/// </summary>
public class Simulation : MonoBehaviour, IEventListener
{
    [SerializeField] private Selectable[] _controls;

    /// <summary>
    /// Axis ends by motor, as CodeControl caps the distances: rotation, vertical, horizontal.
    /// </summary>
    private readonly double[] _axisEnd = { 1336, 880, 950 };
    private readonly double[] _position = new double[3];
    private readonly double[] _countedTicks = new double[3];
    private readonly int[] _pace = new int[3];
    private readonly int[] _ticks = new int[3];
    private readonly int[] _commandId = new int[3];
    private readonly bool[] _trigger = new bool[3];
    private RoboStatus _roboStatus = SingletonBase<RoboStatus>.Instance;

    void Start()
    {
        this._roboStatus.AddListener(this);
        // The arm starts at home, so every limit switch is on.
        for (int i = 0; i < 3; i++)
        {
            this._trigger[i] = true;
            this._roboStatus.UpdateTriggerStatus(true, i + 1);
        }
    }

    /// <summary>
    /// Moves each running motor by its pace for this frame and stops it when it has counted its
    /// distance.
    /// </summary>
    void Update()
    {
        List<Dictionary<string, int>> stops = new List<Dictionary<string, int>>();
        List<int> switched = new List<int>();
        lock (this._position)
        {
            for (int i = 0; i < 3; i++)
            {
                if (this._pace[i] == 0)
                {
                    continue;
                }
                double step = Math.Abs(this._pace[i]) * (double)Time.deltaTime;
                if (this._ticks[i] > 0)
                {
                    step = Math.Min(step, this._ticks[i] - this._countedTicks[i]);
                }
                this._countedTicks[i] += step;
                this._position[i] = Math.Clamp(this._position[i] + Math.Sign(this._pace[i]) * step, 0, this._axisEnd[i]);
                if (this._trigger[i] != (this._position[i] == 0))
                {
                    this._trigger[i] = !this._trigger[i];
                    switched.Add(i);
                }
                if (this._ticks[i] > 0 && this._countedTicks[i] >= this._ticks[i])
                {
                    this._pace[i] = 0;
                    stops.Add(new Dictionary<string, int> {
                        {"motorID", i + 1},
                        {"commandID", this._commandId[i]},
                        {"pace", 0},
                        {"ticks", 0}
                    });
                }
            }
        }
        foreach (int i in switched)
        {
            this._roboStatus.UpdateTriggerStatus(this._trigger[i], i + 1);
        }
        this._roboStatus.UpdateMotorInstruction(stops);
    }

    /// <summary>
    /// Takes each motor entry as that motor's new move; other entries are not the arm's business.
    /// </summary>
    public void UpdateListener(string jsonData)
    {
        List<Dictionary<string, int>> entries = JsonConvert.DeserializeObject<List<Dictionary<string, int>>>(jsonData);
        lock (this._position)
        {
            foreach (Dictionary<string, int> entry in entries)
            {
                if (!entry.ContainsKey("motorID"))
                {
                    continue;
                }
                int i = entry["motorID"] - 1;
                this._pace[i] = entry["pace"];
                this._ticks[i] = entry.GetValueOrDefault("ticks");
                this._commandId[i] = entry["commandID"];
                this._countedTicks[i] = 0;
            }
        }
    }

    /// <summary>
    /// The axis's distance from its limit switch.
    /// </summary>
    public double GetPosition(int motorId)
    {
        lock (this._position)
        {
            return this._position[motorId - 1];
        }
    }

    /// <summary>
    /// Sends one move for motors 3, 2 and 1 through RoboStatus, as ROBO Pro's moves go; each flag
    /// makes its pace positive, and each motor keeps its current command id.
    /// </summary>
    public void SafeArm3DMove(int hTicks, int hPace, bool hOut, int vTicks, int vPace, bool vDown, int rTicks, int rPace, bool rLeft)
    {
        this._roboStatus.UpdateMotorInstruction(new List<Dictionary<string, int>> {
            this.Instruction(3, hTicks, hOut ? hPace : -hPace),
            this.Instruction(2, vTicks, vDown ? vPace : -vPace),
            this.Instruction(1, rTicks, rLeft ? rPace : -rPace)
        });
    }

    private Dictionary<string, int> Instruction(int motorId, int ticks, int pace)
    {
        return new Dictionary<string, int> {
            {"motorID", motorId},
            {"commandID", this._roboStatus.GetMotorCommandId(motorId)},
            {"pace", pace},
            {"ticks", ticks}
        };
    }

    public void SafeUpdatePump(bool state)
    {
        this._roboStatus.UpdateVacPumpState(state, 1);
    }

    public void SafeUpdateValve(bool state)
    {
        this._roboStatus.UpdateValveState(state, 1);
    }

    public void DeactivateAll()
    {
        foreach (Selectable control in this._controls)
        {
            control.interactable = false;
        }
    }

    public void ActivateAll()
    {
        foreach (Selectable control in this._controls)
        {
            control.interactable = true;
        }
    }
}
