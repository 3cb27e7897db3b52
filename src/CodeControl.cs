/*
 * Reads nine UI inputs for a three-axis arm (tick count, pace and direction toggle for each of
 * horizontal, vertical and rotation), clamps them, writes corrected values back into the fields
 * and passes them to Simulation.SafeArm3DMove. Grip, Release, Homing and Parking instead start
 * coroutines that issue fixed moves. They then poll MovesDone every 0.01 seconds until the paces
 * of motors 1 to 3 from the RoboStatus singleton all read zero. Each sequence calls DeactivateAll
 * before its first move and ActivateAll after its last wait, so the two calls pair up around the
 * sequence.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CodeControl : MonoBehaviour
{
    [SerializeField] private Simulation _simulation;

    [SerializeField] GameObject _hPace;
    [SerializeField] GameObject _hTicks;
    [SerializeField] Toggle _hOut;
    [SerializeField] GameObject _vPace;
    [SerializeField] GameObject _vTicks;
    [SerializeField] Toggle _vDown;
    [SerializeField] GameObject _rPace;
    [SerializeField] GameObject _rTicks;
    [SerializeField] Toggle _rLeft;

    /// <summary>
    /// Shared lower bound for all six inputs; each distance limit applies to one axis's tick field,
    /// while _maxPace caps all three pace fields.
    /// </summary>
    private readonly int _minInputValue = 0;
    private readonly int _maxHDistance = 950;
    private readonly int _maxVDistance = 880;
    private readonly int _maxRDistance = 1336;
    private readonly int _maxPace = 512;

    /// <summary>
    /// Set in Start and read by MovesDone, so the sequences rely on Start having run first.
    /// </summary>
    private RoboStatus _roboStatus;

    void Start()
    {
        _roboStatus = SingletonBase<RoboStatus>.Instance;
    }

    public void OnRunCommit()
    {
        // Each of the six fields follows the same pattern: parse, clamp into range, and write the
        // clamped value back so the field shows what is sent. For example, horizontal ticks "1200"
        // become 950 and the field is rewritten to "950"; "-5" becomes 0.
        int schrittHorizontal = 0;
        int geschwindigkeitHorizontal = 0;
        int schrittVertikal = 0;
        int geschwindigkeitVertikal = 0;
        int schrittRotation = 0;
        int geschwindigkeitRotation = 0;
        try
        {
            schrittHorizontal = int.Parse(_hTicks.GetComponent<TMP_InputField>().text);
            if (schrittHorizontal > _maxHDistance)
            {
                schrittHorizontal = _maxHDistance;
                _hTicks.GetComponent<TMP_InputField>().text = schrittHorizontal.ToString();
            }
            else if (schrittHorizontal < _minInputValue)
            {
                schrittHorizontal = _minInputValue;
                _hTicks.GetComponent<TMP_InputField>().text = schrittHorizontal.ToString();
            }
        }
        catch
        {
            // Reached when the text is empty, not a whole number or beyond the int range; the
            // variable still holds its initial 0, so the field is reset to "0" and 0 is sent.
            _hTicks.GetComponent<TMP_InputField>().text = schrittHorizontal.ToString();
        }
        try
        {
            geschwindigkeitHorizontal = int.Parse(_hPace.GetComponent<TMP_InputField>().text);
            if (geschwindigkeitHorizontal > _maxPace)
            {
                geschwindigkeitHorizontal = _maxPace;
                _hPace.GetComponent<TMP_InputField>().text = geschwindigkeitHorizontal.ToString();
            }
            else if (geschwindigkeitHorizontal < _minInputValue)
            {
                geschwindigkeitHorizontal = _minInputValue;
                _hPace.GetComponent<TMP_InputField>().text = geschwindigkeitHorizontal.ToString();
            }
        }
        catch
        {
            _hPace.GetComponent<TMP_InputField>().text = geschwindigkeitHorizontal.ToString();
        }
        try
        {
            schrittVertikal = int.Parse(_vTicks.GetComponent<TMP_InputField>().text);
            if (schrittVertikal > _maxVDistance)
            {
                schrittVertikal = _maxVDistance;
                _vTicks.GetComponent<TMP_InputField>().text = schrittVertikal.ToString();
            }
            else if (schrittVertikal < _minInputValue)
            {
                schrittVertikal = _minInputValue;
                _vTicks.GetComponent<TMP_InputField>().text = schrittVertikal.ToString();
            }
        }
        catch
        {
            _vTicks.GetComponent<TMP_InputField>().text = schrittVertikal.ToString();
        }
        try
        {
            geschwindigkeitVertikal = int.Parse(_vPace.GetComponent<TMP_InputField>().text);
            if (geschwindigkeitVertikal > _maxPace)
            {
                geschwindigkeitVertikal = _maxPace;
                _vPace.GetComponent<TMP_InputField>().text = geschwindigkeitVertikal.ToString();
            }
            else if (geschwindigkeitVertikal < _minInputValue)
            {
                geschwindigkeitVertikal = _minInputValue;
                _vPace.GetComponent<TMP_InputField>().text = geschwindigkeitVertikal.ToString();
            }
        }
        catch
        {
            _vPace.GetComponent<TMP_InputField>().text = geschwindigkeitVertikal.ToString();
        }
        try
        {
            schrittRotation = int.Parse(_rTicks.GetComponent<TMP_InputField>().text);
            if (schrittRotation > _maxRDistance)
            {
                schrittRotation = _maxRDistance;
                _rTicks.GetComponent<TMP_InputField>().text = schrittRotation.ToString();
            }
            else if (schrittRotation < _minInputValue)
            {
                schrittRotation = _minInputValue;
                _rTicks.GetComponent<TMP_InputField>().text = schrittRotation.ToString();
            }
        }
        catch
        {
            _rTicks.GetComponent<TMP_InputField>().text = schrittRotation.ToString();
        }
        try
        {
            geschwindigkeitRotation = int.Parse(_rPace.GetComponent<TMP_InputField>().text);
            if (geschwindigkeitRotation > _maxPace)
            {
                geschwindigkeitRotation = _maxPace;
                _rPace.GetComponent<TMP_InputField>().text = geschwindigkeitRotation.ToString();
            }
            else if (geschwindigkeitRotation < _minInputValue)
            {
                geschwindigkeitRotation = _minInputValue;
                _rPace.GetComponent<TMP_InputField>().text = geschwindigkeitRotation.ToString();
            }
        }
        catch
        {
            _rPace.GetComponent<TMP_InputField>().text = geschwindigkeitRotation.ToString();
        }
        // With a direction toggle off, a tick count of 0 is replaced by 2000, the same value
        // HomingSequence sends on every axis with all flags false. The field keeps showing 0; only
        // the sent value changes.
        if (!_hOut.isOn && schrittHorizontal == 0)
        {
            schrittHorizontal = 2000;
        }
        if (!_vDown.isOn && schrittVertikal == 0)
        {
            schrittVertikal = 2000;
        }
        if (!_rLeft.isOn && schrittRotation == 0)
        {
            schrittRotation = 2000;
        }

        // All nine values go in one call, so the three axes are commanded together.
        _simulation.SafeArm3DMove(schrittHorizontal, geschwindigkeitHorizontal, _hOut.isOn, schrittVertikal, geschwindigkeitVertikal, _vDown.isOn, schrittRotation, geschwindigkeitRotation, _rLeft.isOn);
    }

    public void Grip()
    {
        // Returns at once; the sequence runs over later frames.
        StartCoroutine(GripSequence());
    }

    public void Release()
    {
        StartCoroutine(ReleaseSequence());
    }

    public void Homing()
    {
        StartCoroutine(HomingSequence());
    }

    public void Parking()
    {
        // ParkingSequence runs the homing sequence first and waits for it to end.
        StartCoroutine(ParkingSequence());
    }

    private IEnumerator GripSequence()
    {

        _simulation.DeactivateAll();
        // Moves only the vertical axis, 50 ticks at pace 500 with its direction flag set; the
        // other axes get 0 ticks and pace 0.
        _simulation.SafeArm3DMove(0, 0, false, 50, 500, true, 0, 0, false);
        // Polls every 0.01 s until motors 1, 2 and 3 all report pace zero.
        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }

        // The pump gets 0.5 s before the valve is set, then the vertical axis travels the same 50
        // ticks with the flag cleared.
        _simulation.SafeUpdatePump(true);
        yield return new WaitForSeconds(0.5f);

        _simulation.SafeUpdateValve(true);
        _simulation.SafeArm3DMove(0, 0, false, 50, 500, false, 0, 0, false);
        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }
        // Reached only after the return move has stopped, closing the DeactivateAll at the start.
        _simulation.ActivateAll();
    }

    private IEnumerator ReleaseSequence()
    {
        _simulation.DeactivateAll();

        // Same two-leg vertical move as GripSequence but at pace 400; pump and valve are both
        // switched off between the legs, with no pause.
        _simulation.SafeArm3DMove(0, 0, false, 50, 400, true, 0, 0, false);

        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }
        _simulation.SafeUpdatePump(false);
        _simulation.SafeUpdateValve(false);
        _simulation.SafeArm3DMove(0, 0, false, 50, 400, false, 0, 0, false);
        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }
        _simulation.ActivateAll();
    }

    private IEnumerator HomingSequence()
    {
        _simulation.DeactivateAll();
        // Sends 2000 ticks at pace 400 on all three axes with every direction flag false.
        _simulation.SafeArm3DMove(2000, 400, false, 2000, 400, false, 2000, 400, false);
        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }

        _simulation.ActivateAll();
    }

    private IEnumerator ParkingSequence()
    {
        // Waits for the whole homing coroutine, including its ActivateAll, so DeactivateAll is
        // called again right after for the parking move.
        yield return StartCoroutine(HomingSequence());
        _simulation.DeactivateAll();

        // Fixed move after homing: 100 horizontal, 500 vertical and 890 rotation ticks, all with
        // direction flags set.
        _simulation.SafeArm3DMove(100, 400, true, 500, 500, true, 890, 500, true);
        while (!MovesDone())
        {
            yield return new WaitForSeconds(0.01f);
        }

        _simulation.ActivateAll();
    }

    /// <summary>
    /// True only when all three motor paces are zero; any moving motor keeps the calling loop
    /// waiting.
    /// </summary>
    private bool MovesDone()
    {
        if (_roboStatus.GetMotorPace(1) == 0 && _roboStatus.GetMotorPace(2) == 0 && _roboStatus.GetMotorPace(3) == 0)
        {
            return true;
        }
        return false;
    }
}
