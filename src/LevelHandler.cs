/*
 * Drives one level button in a level-select grid. SetData stores the level and a listener, then
 * UpdateLevel shows either a lock or the number, stars and a state color. A click is forwarded to
 * the listener by SendMessage with the Level.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Data;

public class LevelHandler : MonoBehaviour
{
    /// <summary>
    /// Values index stateColors, so the order of the two must match.
    /// </summary>
    enum STATE_COLOR
    {
        LOCKED,
        RUNNING,
        CLEARED,
        PERPECT,
    }

    public GameObject lockIcon;
    public tk2dSprite upSprite, downSprite;
    public tk2dTextMesh number;
    public GameObject[] stars;

    GameObject eventListener;
    Data.Level levelData;
    string orgSpriteName;

    readonly Color[] stateColors = new Color[]
    { 
        new Color(0.45f, 0.48f, 0.50f),
        new Color(0.86f, 0.60f, 0.13f),
        new Color(0.21f, 0.75f, 0.67f),
        new Color(0.88f, 0.29f, 0.36f)
    };

    public Data.Level LevelData
    {
        get
        {
            return levelData;
        }
        private set
        {
            levelData = value;
        }
    }

    void Awake()
    {
    }

    public void SetData(GameObject listener, Data.Level data)
    {
        // Data must be set before UpdateLevel, which reads levelData without a null check.
        Debugger.Assert(data != null);
        levelData = data;
        eventListener = listener;
        UpdateLevel();
    }

    void OnClickLevel(tk2dUIItem item)
    {
        if (eventListener != null)
        {
            eventListener.SendMessage("OnClickLevel", LevelData);
        }
    }

    void UpdateLevel()
    {
        bool isLocked;
        // Level number 0 is never locked, whatever its record says.
        if (levelData.num != 0)
        {
            isLocked = levelData.record.locked;
        }
        else
        {
            isLocked = false;
        }

        lockIcon.SetActive(isLocked);
        if (isLocked)
        {
            // The collider is turned off so a locked button takes no clicks; the unlocked path
            // below turns it back on.
            GetComponent<BoxCollider>().enabled = false;
            number.gameObject.SetActive(false);
            // Hides the container that holds all stars.
            stars[0].transform.parent.gameObject.SetActive(false);
            upSprite.color = stateColors[(int)STATE_COLOR.LOCKED];
            return;
        }

        GetComponent<BoxCollider>().enabled = true;
        number.gameObject.SetActive(true);
        // num is zero-based, so level 0 shows "1".
        number.text = (levelData.num + 1).ToString();
        number.Commit();
        // A best above 0 counts as a played record and shows stars; otherwise the level shows the
        // running color.
        if (levelData.record.best > 0)
        {
            stars[0].transform.parent.gameObject.SetActive(true);
            int tempStar = levelData.CountStar(levelData.record.best);

            // MAX_STAR_COUNT gives the perfect color and 1 or 2 gives cleared. Any other count
            // logs a warning and keeps the sprite's previous color.
            switch (tempStar)
            {
                case Data.Const.MAX_STAR_COUNT:
                    upSprite.color = stateColors[(int)STATE_COLOR.PERPECT];
                    break;

                case 1:
                case 2:
                    upSprite.color = stateColors[(int)STATE_COLOR.CLEARED];
                    break;

                default:
                    Debug.LogWarning("Unknown level score.");
                    break;
            }

            ShowStars(tempStar);
        }
        else
        {
            stars[0].transform.parent.gameObject.SetActive(false);
            upSprite.color = stateColors[(int)STATE_COLOR.RUNNING];
        }

        // The lower sprite copies whatever color the upper one ends with.
        downSprite.color = upSprite.color;
    }

    void ShowStars(int starCount)
    {
        float starWidth = stars[0].renderer.bounds.size.x;
        // Centers the visible stars. With 3 stars 0.5 wide, halfWidth is (1.0 + 0.06) * -0.5 =
        // -0.53, giving x of -0.53, 0.02 and 0.57.
        float halfWidth = (starWidth * (starCount - 1) + 0.03f * (starCount - 1)) * -0.5f;
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < starCount)
            {
                stars[i].SetActive(true);
                var temp = stars[i].transform.localPosition;
                temp.x = halfWidth + (starWidth + 0.05f) * i;
                stars[i].transform.localPosition = temp;
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
    }
}
