/*
 * Debug scene for trying out features. _Start finds the 3D camera and the Player object, enters
 * SELECT and logs a date parse. OnGUI draws a column of buttons: lerp, slerp, reset, a
 * random-number count, particle play and stop, and three Tapjoy custom events. _Update dispatches
 * on the state. In LERP and SLERP an input release starts a timed move or rotation of the player.
 * Both modes share the timer deltaTotal and the flag m_start, and Reset puts the player back and
 * clears the timer.
 */
using UnityEngine;
using System.Collections;
using ga;
using System;
using System.Collections.Generic;

public class DebugGalnebexMain : BaseMonoBehaviour 
{
    // 状態遷移
    enum eState
    {
        NONE = 0,
        SELECT,             // 機能選択状態
        LERP,               // 線形補間
        SLERP,              // 球面線形補間
        LOAD_ASSET          // アセットロード
    }

    /// <summary>
    /// Changed only by the OnGUI buttons; _Update reads it every frame.
    /// </summary>
    private eState m_state;

    // 操作しているカメラ
    private Camera m_camera;
    // 操作するオブジェクト
    private GameObject m_target;

    // 開始
    private bool m_start;
    // 待機時間
    private float WAIT = 1.0f;

    private float deltaTotal;

    private SystemTimeAPI m_timeApi;

    private List<DataName> m_dataNameList;
    private List<DistanceOrder> m_distanceOrderList;

    protected override void _Start()
    {
        // 操作しているカメラを取得しておく
        m_camera = GameObject.Find("Camera3d").GetComponent<Camera>();
        if(m_camera == null)
        {
            Debug.Log("3dカメラがありません");
        }

        // 操作するオブジェクトを取得しておく
        m_target = GameObject.Find("Player");
        if (m_target == null)
        {
            Debug.Log("Playerオブジェクトがありません");
        }

        // 状態を選択中にしておく
        m_state = eState.SELECT;

		// Parse applies the +0100 offset and returns a local-kind time, and ToUniversalTime shifts
		// it to UTC, one hour before the written clock time. SpecifyKind only relabels the local
		// value as UTC without moving the clock.
		string utc = "2015/09/09 10:30:00 +0100";

		DateTime belDt = DateTime.Parse(utc);
		Debug.Log("belTime:"+belDt);
		Debug.Log("utcTime:"+belDt.ToUniversalTime());
		DateTime jtc = DateTime.SpecifyKind(belDt,DateTimeKind.Utc);
		Debug.Log("jtcTime:"+jtc);
    }




    protected override void _OnDestroy()
    {
    }

    protected override void _Update()
    {
        // NONE and SELECT do no per-frame work; SELECT waits for a button press.
        switch (m_state)
        {
            case eState.NONE:
                break;

            case eState.SELECT:
                break;


            case eState.LERP:
                UpdateLerp();
                break;


            case eState.SLERP:
                UpdateSlerp();
                break;


            case eState.LOAD_ASSET:
                UpdateLoadAsset();
                break;

            default:
                break;
        }
    }

    protected override void _FixedUpdate()
    {
    }

    protected override void _LateUpdate()
    {
    }

    private void OnGUI()
    {
        // Values are screen fractions given to RectPercent as min x, min y, max x, max y. Each
        // button is 0.05 tall and the next starts 0.08 lower, so rows span 0.05–0.1, 0.13–0.18,
        // 0.21–0.26 and so on.
        float viewMinX = 0.65f;
        float viewMaxX = 0.95f;
        float viewMinY = (float)0.05;
        float viewMaxY = (float)0.1;
        float viewAdd = (float)0.08;

        Rect rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "lerp"))
        {
            m_state = eState.LERP;

            // Switching mode puts the player back at the origin and zeroes the timer, so the next
            // animation starts from zero.
            Reset();
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "slerp"))
        {
            m_state = eState.SLERP;

            Reset();
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "リセット"))
        {
            m_state = eState.SELECT;

            Reset();
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "RandTest"))
        {
            // Integer Random.Range excludes its upper bound, so Range(1, 2) returns 1 each time.
            // After the loop numbers[1] is 1,000,000 and every other index, including 0, logs 0.
            int[] numbers = new int[100];
            int num = 0;
            for (int i = 0; i < 1000000; i++ )
            {
                num = UnityEngine.Random.Range(1, 2);
                if(num == 100) { Debug.Log("100がでました");}
                else { numbers[num]++; }
            }
            for (int i = 0; i < 100; i++)
            {
                Debug.Log("index["+i+"] = " + numbers[i]);
            }

        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "psPlay"))
        {
            // The ParticleController is looked up on this same object at each press.
            GetComponent<ParticleController>().Play();
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;
        
        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "psStop"))
        {
            GetComponent<ParticleController>().Stop();
            GetComponent<ParticleController>().Clear();
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "custom event 1"))
        {
            // The three event buttons send the same name and category and differ only in the stage
            // value.
            TapjoyManager.instance.RequestTrackEvent("Test", "TestCustom", "stage1");
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;

        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "custom event 2"))
        {
            TapjoyManager.instance.RequestTrackEvent("Test", "TestCustom", "stage2");
        }
        viewMinY += viewAdd;
        viewMaxY += viewAdd;



        rect = AppUtil.RectPercent(viewMinX, viewMinY, viewMaxX, viewMaxY);
        if (GUI.Button(rect, "custom event 3"))
        {
            TapjoyManager.instance.RequestTrackEvent("Test", "TestCustom", "stage3");
        }

    }

    /// <summary>
    /// アセットロード中の更新
    /// </summary>
    private void UpdateLoadAsset()
    {
        
    }

    /// <summary>
    /// 状態リセット
    /// </summary>
    private void Reset()
    {
        // オブジェクトを初期位置に移動させる
        m_target.transform.localPosition = Vector3.zero;
        m_target.transform.localRotation = Quaternion.identity;

        // m_start is left as it is, so an animation already running carries on from time zero.
        deltaTotal = 0;
    }

    /// <summary>
    /// 線形補間中の更新
    /// </summary>
    private void UpdateLerp()
    {
        // A release reported by InputManager starts the move; pressing again mid-move only keeps
        // it running.
        if(InputManager.instance.inputData.isUp)
        {
            m_start = true;
        }

        if(m_start)
        {
            float speed = 2.0f;
            deltaTotal += Time.deltaTime;
            // 待機時間を超えないように制御
            if(deltaTotal >= WAIT)
            {
                deltaTotal = WAIT;
            }

            // The blend is 2 times deltaTotal, and Lerp clamps it to 1. The object is at z 0.5 at
            // 0.25 s, reaches z 1 at 0.5 s and stays there for the rest of the one-second WAIT.
            m_target.transform.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, 0, 1), speed * deltaTotal);
            if(deltaTotal >= WAIT)
            {
                m_start = false;
            }
        }
    }


    /// <summary>
    /// 球面線形補間中の更新
    /// </summary>
    private void UpdateSlerp()
    {

        // 画面をタッチしたら開始
        if (InputManager.instance.inputData.isUp)
        {
            m_start = true;
            Debug.Log("slerp start");
        }

        if (m_start)
        {
            float speed = 2.0f;
            deltaTotal += Time.deltaTime;
            // 待機時間を超えないように制御
            if (deltaTotal >= WAIT)
            {
                deltaTotal = WAIT;
            }

            // The blend factor runs from 0 to 2 over the one-second WAIT, from no rotation toward
            // 90 degrees about Y.
            m_target.transform.localRotation = MathUtil.slerpRotateTarget(Quaternion.Euler(0, 0, 0), Quaternion.Euler(0, 90, 0), speed * deltaTotal);
            if (deltaTotal >= WAIT)
            {
                m_start = false;
                Debug.Log("slerp end");
            }
        }
    }

    /// <summary>
    /// DistanceOrder holds a reference to a DataName. Sorting the order list only reorders those
    /// references and leaves m_dataNameList in insertion order.
    /// </summary>
    public class DataName
    {
        public DataName(string i_name)
        {
            Name = i_name;
        }
        public string Name{ get; set; }
    }
    public class DistanceOrder
    {
        public DistanceOrder(int i_distance,DataName i_dataName)
        {
            Distance = i_distance;
            DataName = i_dataName;
        }
        public int Distance{get;set;}
        public DataName DataName { get; set; }
    }

    private void SortTest()
    {
        // データ思いを作る
        if (m_dataNameList == null)
        {
            m_dataNameList = new List<DataName>();
        }
        // Each call appends five more names; the lists are created once and never cleared, so
        // repeated calls make them grow.
        m_dataNameList.Add(new DataName("1番目"));
        m_dataNameList.Add(new DataName("2番目"));
        m_dataNameList.Add(new DataName("3番目"));
        m_dataNameList.Add(new DataName("4番目"));
        m_dataNameList.Add(new DataName("5番目"));

        if (m_distanceOrderList == null)
        {
            m_distanceOrderList = new List<DistanceOrder>();
        }
        // Indices 0 to 4 always refer to the first five names in the list, even on later calls.
        m_distanceOrderList.Add(new DistanceOrder(1,m_dataNameList[0]));
        m_distanceOrderList.Add(new DistanceOrder(8, m_dataNameList[1]));
        m_distanceOrderList.Add(new DistanceOrder(16, m_dataNameList[2]));
        m_distanceOrderList.Add(new DistanceOrder(24, m_dataNameList[3]));
        m_distanceOrderList.Add(new DistanceOrder(5, m_dataNameList[4]));

        // 距離で並び替える
        m_distanceOrderList.Sort(
            (DistanceOrder a, DistanceOrder b) =>
            {
                // Ascending comparer on distance. Inputs 1, 8, 16, 24, 5 sort to 1, 5, 8, 16, 24,
                // so the fifth name logs second in the distance list.
                return a.Distance - b.Distance;
            }
        );

        // 名前の並び確認
        foreach(DataName dataName in m_dataNameList)
        {
            Debug.Log("[Name]"+dataName.Name);
        }
        Debug.Log("-----");
        // 距離の並び確認
        foreach (DistanceOrder distance in m_distanceOrderList)
        {
            Debug.Log("[Distance]" + distance.Distance + "[Name]" + distance.DataName.Name);
        }

    }
    private void RectTest()
    {
        // Rect takes x, y, width and height, so xMax logs 5 and yMax logs 10 while x and xMin log
        // 0.
        Rect rect = new Rect(0,0,5,10);
        Debug.Log("x:"+rect.x+" xMin:"+rect.xMin+" xMax:"+rect.xMax);
        Debug.Log("y:" + rect.y + " yMin:" + rect.yMin + " yMax:" + rect.yMax);

    }


    private IEnumerator CoroutineTest(int i_num, int i_interval)
    {
        Debug.Log("CoroutineTest");

        for (int i = 0; i < i_num; i++)
        {
            Debug.Log("i:" + i);
            // The wait also follows the last log, so CoroutineEnd appears after i_num times
            // i_interval seconds.
            yield return new WaitForSeconds(i_interval);
        }

        Debug.Log("CoroutineEnd");
    }
}
