/*
 * Spins the object about z each frame through a coroutine, at a speed chosen from a tier in
 * speeds. Lap counting arms when the object nears the angle opposite its starting angle and fires
 * CompleteOneCircleEvent when it returns to the start. Reducing the speed at the lowest tier turns
 * the object back briefly and then resumes spinning. Init, which Start calls, captures the start
 * angle and must run before laps are counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRotateAxis : MonoBehaviour
{
    [SerializeField]
    private PlayerType playerType;
    /// <summary>
    /// 逆时针是-1 
    /// </summary>
    private const float moveDir = -1f;

    [SerializeField]
    private float[] speeds;
    private int curSpeedIndex;

    private IEnumerator rotateCoroutine;
    private IEnumerator movebackCoroutine;

    [SerializeField]
    private float moveBackSpeed = 300f;

    [SerializeField]
    private float moveBackTime = 0.3f;


    public PlayerType PlayerType
    {
        get { return playerType; }
    }
    private int MaxSpeedIndex
    {
        get { return speeds.Length - 1; }
    }
    public float CurSpeed
    {
        get { return speeds[curSpeedIndex]; }
    }

    public float ChangeCanRecordCyclesValueAngle
    {
        // The angle opposite the starting one: a start of 30 gives 210, and a start of 270 gives
        // 90.
        get { return (initZeulerAngle + 180f) % 360f; }
    }

    #region Events
    public event Action<PlayerRotateAxis> CompleteOneCircleEvent;
    public event Action InitEvent;
    #endregion

    #region  Records

    private float initZeulerAngle;
    private bool canRecordCycles;
    #endregion

    private void Start()
    {
        Init();
    }
    /// <summary>
    /// 外部调用加条
    /// </summary>
    public void AddSpeed()
    {
        // SetSpeed clamps the new index, so adding at the top tier changes nothing.
        SetSpeed(curSpeedIndex + 1);
    }
    /// <summary>
    /// 外部调用减条
    /// </summary>
    public void ReduceSpeed()
    {
        // At the lowest tier there is no slower speed, so the call turns the object back instead.
        if (curSpeedIndex == 0)
            Moveback();
        else
            SetSpeed(curSpeedIndex - 1);
    }
    /// <summary>
    /// 设置旋转的角度
    /// </summary>
    /// <param name="angle"></param>
    public void SetRotateAngle(int angle)
    {
        // The int remainder keeps its sign, so -450 becomes -90. This does not change
        // initZeulerAngle, so laps are still measured from the angle captured at Init.
        angle %= 360;
        transform.localEulerAngles = Vector3.forward * angle;
    }
    /// <summary>
    /// 设置条的速度为最大
    /// </summary>
    public void SetSpeedToMax()
    {
        SetSpeed(MaxSpeedIndex);
    }
    /// <summary>
    /// 设置条的速度为最小
    /// </summary>
    public void SetSpeedToMin()
    {
        SetSpeed(0);
    }
    /// <summary>
    /// 设置条的速度
    /// </summary>
    /// <param name="index"></param>
    public void SetSpeed(int index)
    {
        // With three speeds, 5 clamps to 2 and -1 clamps to 0. The speeds array must not be empty,
        // because CurSpeed indexes it.
        index = Mathf.Clamp(index, 0, MaxSpeedIndex);
        if (curSpeedIndex != index)
        {
            curSpeedIndex = index;
        }
    }
    public void Moveback()
    {
        StopRotate();
        // Restarts any moveback that is still running, so only one runs at a time.
        if (movebackCoroutine != null)
        {
            StopCoroutine(movebackCoroutine);
            movebackCoroutine = null;
        }
        movebackCoroutine = MovebackCoroutine();
        StartCoroutine(movebackCoroutine);
    }

    public void Init(bool shouldResetSpeed = true)
    {
        InitRecords();
        // Passing false keeps the current speed tier while the lap origin is reset.
        if (shouldResetSpeed)
            SetSpeedToMin();
        Rotate();
        if (InitEvent != null)
        {
            InitEvent();
        }
    }

    /// <summary>
    /// 开始转动
    /// </summary>
    private void Rotate()
    {
        StopRotate();
        rotateCoroutine = RotateCoroutine();
        StartCoroutine(rotateCoroutine);
    }

    private void StopRotate()
    {
        if (rotateCoroutine != null)
        {
            StopCoroutine(rotateCoroutine);
            rotateCoroutine = null;
        }
    }
    /// <summary>
    /// 每帧旋转角度
    /// </summary>
    /// <returns></returns>
    private IEnumerator RotateCoroutine()
    {
        while (true)
        {
            // Both checks measure across 0/360 with a window of at least one frame's turn, so no
            // frame jumps past it and no lap goes uncounted.
            float window = Mathf.Max(1f, CurSpeed * Time.deltaTime);
            if (!canRecordCycles && Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z, ChangeCanRecordCyclesValueAngle)) < window)
            {
                canRecordCycles = true;
            }
            // Clearing the flag after a lap means the next lap counts only after the object passes
            // the halfway angle again.
            if (canRecordCycles && Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z, initZeulerAngle)) < window)
            {
                Record();
                canRecordCycles = false;
            }
            transform.Rotate(transform.forward * moveDir * CurSpeed * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator MovebackCoroutine()
    {
        float timer = 0f;
        while (timer < moveBackTime)
        {
            // Turns the opposite way at moveBackSpeed; the defaults give about 300 × 0.3 = 90
            // degrees. No laps are counted, because the rotate coroutine is stopped.
            transform.Rotate(transform.forward * moveDir * -1f * moveBackSpeed * Time.deltaTime);
            timer += Time.deltaTime;
            yield return null;
        }
        // Spinning resumes at the current tier, with the lap origin unchanged.
        Rotate();
    }

    private void InitRecords()
    {
        initZeulerAngle = transform.localEulerAngles.z;
        canRecordCycles = false;
    }
    /// <summary>
    /// 记录
    /// </summary>
    private void Record()
    {
        // Passes this instance, so a listener can tell which axis completed the lap.
        if (CompleteOneCircleEvent != null)
            CompleteOneCircleEvent(this);
        //圈数加一

    }
}
