/*
 * Slides dimmed, tinted bars from an ObjectRecycler pool across the camera view as a moving
 * background. Awake creates genCount bars, tints each with a dimmed flow color, then frees them
 * all back to the pool. Start then runs a coroutine that launches one bar per second, up to
 * genCount bars. Each bar's tween reports completion to OnMsgEndAnimation, which hides the bar and
 * launches another, so every finished bar is replaced by a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Data;

public class BGHandler : MonoBehaviour
{
    /// <summary>
    /// Serializable so the recycler can be set in the inspector; Init passes the parent under which
    /// pooled bars are created.
    /// </summary>
    [System.Serializable]
    public class Prefabs
    {
        public ObjectRecycler recycleBar;

        public void Init()
        {
            Init(null);
        }

        public void Init(GameObject parent)
        {
            recycleBar.Init(parent);
        }
    }
    
    Camera viewCamera;

    public Prefabs prefabs = new Prefabs();

    /// <summary>
    /// Sets both how many bars Awake pre-creates and how many the start-up coroutine launches.
    /// </summary>
    public int genCount = 10;

    public float moveTimeMin = 10f;
    public float moveTimeMax = 30f;

    /// <summary>
    /// Bars start this far from the camera, opposite their travel direction, and stop the same
    /// distance past it.
    /// </summary>
    float distance = 20f;

    List<GameObject> listBar = new List<GameObject>();

    void Awake()
    {
        viewCamera = Camera.mainCamera;
        
        prefabs.Init(gameObject);

        for (int i = 0; i < genCount; i++)
        {
            GameObject go = prefabs.recycleBar.nextFree;
            listBar.Add(go);

            tk2dBaseSprite s = go.GetComponent<tk2dBaseSprite>();
            // Cycles the palette by index, so with 4 colors bar 5 reuses color 1.
            Color c = Const.FlowColors[i % Const.FlowColors.Length];
            // Dividing a Unity Color divides alpha too, so alpha is reset to 1. For example, 1.0
            // in a channel becomes 0.2.
            c = c / 5f;
            c.a = 1f;
            s.color = c;
        }

        // Returns the pre-tinted bars so Generation can draw them with nextFree.
        prefabs.recycleBar.freeAll();
    }

	// Use this for initialization
	void Start() 
    {
        StartCoroutine(CoGenerationProcess(1f));
	}

    void OnDestroy()
    {
        StopCoroutine("CoGenerationProcess");
    }

    IEnumerator CoGenerationProcess(float waitTime)
    {
        WaitForSeconds wait = new WaitForSeconds(waitTime);

        for (int i = 0; i < genCount; i++)
        {
            Generation();

            yield return wait;
        }

    }
    
    void Generation()
    {
        GameObject go = prefabs.recycleBar.nextFree;

        Vector3 pos = Camera.mainCamera.transform.position;
        // Random depth between 10 and 50 spreads the bars behind one another.
        pos.z = Random.Range(10f, 50f);

        // Picks one of four travel directions. Horizontal movers get a random height within the
        // orthographic half-height; vertical movers get a random x within half-height times
        // aspect, which is the half-width.
        int i = Random.Range(0, 4);
        Vector3 direction = Vector3.left;

        if (i == 0)
        {
            direction = Vector3.left;
            pos += (Vector3.up * Random.Range(-viewCamera.orthographicSize, viewCamera.orthographicSize));
            // Moving left from camera x 0 with distance 20, the bar starts at x 20 and the tween
            // below ends it at x -20.
            pos = pos - Vector3.left * distance;
            go.transform.localEulerAngles = Vector3.zero;
        }
        else if (i == 1)
        {
            direction = Vector3.right;
            pos += (Vector3.up * Random.Range(-viewCamera.orthographicSize, viewCamera.orthographicSize));
            pos = pos - Vector3.right * distance;
            go.transform.localEulerAngles = Vector3.zero;
        }
        else if (i == 2)
        {
            direction = Vector3.up;
            pos += (Vector3.left * Random.Range(-viewCamera.orthographicSize, viewCamera.orthographicSize) * viewCamera.aspect);
            pos = pos - Vector3.up * distance;
            // Vertical movers are turned 90 degrees about z so the bar lies along its travel axis.
            go.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        else
        {
            direction = Vector3.down;
            pos += (Vector3.left * Random.Range(-viewCamera.orthographicSize, viewCamera.orthographicSize) * viewCamera.aspect);
            pos = pos - Vector3.down * distance;
            go.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }

        go.transform.position = pos;

        // Duration is random between moveTimeMin and moveTimeMax; the bar object is passed to
        // OnComplete so the handler knows which one finished.
        HOTween.To(go.transform, Random.Range(moveTimeMin, moveTimeMax), new TweenParms().Prop("position", pos + direction * distance * 2f).OnComplete(OnMsgEndAnimation, go));
    }

    void OnMsgEndAnimation(TweenEvent data)
    {
        // parms[0] is the bar given to OnComplete in Generation.
        var go = data.parms[0] as GameObject;

        go.SetActive(false);

        Generation();
    }

}
