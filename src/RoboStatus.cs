/*
 * Keeps the arm's state in arrays indexed by id less one, so motor and trigger ids 1 to 3 are
 * valid and any other id throws before a listener hears of it. Each update method writes its field
 * under one lock, then Notify wraps the change in a list, serializes it and calls a copy of the
 * listener list. A trigger change, for example, goes out as [{"triggerID":2,"state":1}].
 * Simulation both sends motor moves here and gets them back as a listener.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The robot's state, shared by the TCP thread and Unity's main thread. Motors and limit
/// switches 1-3 are rotation, vertical and horizontal. Every change is handed to each listener as
/// JSON, outside the lock.
/// </summary>
public class RoboStatus
{
    /// <summary>
    /// One lock guards every state field and the listener list, since both the TCP thread and the
    /// main thread read and write them.
    /// </summary>
    private readonly object _lock = new object();
    private readonly int[] _motorPace = new int[3];
    private readonly int[] _motorCommandId = new int[3];
    private readonly bool[] _triggerStatus = new bool[3];
    private bool _vacPumpState;
    private bool _valveState;
    private bool _online;
    private readonly List<IEventListener> _listeners = new List<IEventListener>();

    public void AddListener(IEventListener listener)
    {
        lock (this._lock)
        {
            this._listeners.Add(listener);
        }
    }

    public int GetMotorPace(int motorId)
    {
        lock (this._lock)
        {
            return this._motorPace[motorId - 1];
        }
    }

    public int GetMotorCommandId(int motorId)
    {
        lock (this._lock)
        {
            return this._motorCommandId[motorId - 1];
        }
    }

    public bool GetTriggerStatus(int triggerId)
    {
        lock (this._lock)
        {
            return this._triggerStatus[triggerId - 1];
        }
    }

    public void SetOnline(bool online)
    {
        lock (this._lock)
        {
            this._online = online;
        }
        // Notify runs after the lock is released, so a listener that calls a getter or another
        // update does not hold up other threads while it works.
        this.Notify(new Dictionary<string, int> { { "online", online ? 1 : 0 } });
    }

    public void UpdateVacPumpState(bool state, int id)
    {
        lock (this._lock)
        {
            this._vacPumpState = state;
        }
        this.Notify(new Dictionary<string, int> { { "pumpID", id }, { "state", state ? 1 : 0 } });
    }

    public void UpdateValveState(bool state, int id)
    {
        lock (this._lock)
        {
            this._valveState = state;
        }
        this.Notify(new Dictionary<string, int> { { "valveID", id }, { "state", state ? 1 : 0 } });
    }

    public void UpdateTriggerStatus(bool state, int id)
    {
        lock (this._lock)
        {
            this._triggerStatus[id - 1] = state;
        }
        this.Notify(new Dictionary<string, int> { { "triggerID", id }, { "state", state ? 1 : 0 } });
    }

    /// <summary>
    /// Each entry sets the pace and command id of its motorID; an empty list changes nothing.
    /// </summary>
    public void UpdateMotorInstruction(List<Dictionary<string, int>> motorInstructions)
    {
        // Simulation.Update hands in an empty list on every frame where no motor stops; returning
        // here keeps listeners from getting "[]" every frame.
        if (motorInstructions.Count == 0)
        {
            return;
        }
        lock (this._lock)
        {
            foreach (Dictionary<string, int> instruction in motorInstructions)
            {
                // An entry without motorID, pace or commandID throws KeyNotFoundException, with
                // the earlier entries already written. Ticks is not stored here, but it still
                // reaches listeners in the JSON.
                this._motorPace[instruction["motorID"] - 1] = instruction["pace"];
                this._motorCommandId[instruction["motorID"] - 1] = instruction["commandID"];
            }
        }
        this.Notify(motorInstructions);
    }

    private void Notify(Dictionary<string, int> change)
    {
        this.Notify(new List<Dictionary<string, int>> { change });
    }

    private void Notify(List<Dictionary<string, int>> changes)
    {
        string jsonData = JsonConvert.SerializeObject(changes);
        IEventListener[] listeners;
        lock (this._lock)
        {
            // The copy lets AddListener run during the calls below without changing the list being
            // walked. A listener that throws stops the rest, and the exception reaches the updater
            // with the state already changed.
            listeners = this._listeners.ToArray();
        }
        foreach (IEventListener listener in listeners)
        {
            listener.UpdateListener(jsonData);
        }
    }
}
