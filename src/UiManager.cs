/*
 * Switches between the map screen and gameplay, and keeps the chosen board size, mission and coin
 * total in PlayerPrefs. Awake restores or seeds those keys before showing the map. LoadMap passes
 * the chosen size to GameManager, restarts the timer and saves the map index, which Start uses on
 * a later launch to scroll back to that map. Every coin change goes through AddCoin, which updates
 * the label and saves at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One selectable board size, together with the coins awarded for winning at it.
/// </summary>
[System.Serializable]
public class SizeGame
{
    public Vector2 size;
    public int coin;
}

public class UiManager : MonoBehaviour {

    public static UiManager instance;
    public GameManager gameManager;
    public InputScrollViewMobie inputMobile;
    public GameObject mapUi,gamePlayUi;
    public Text sizeText,missionText;
    /// <summary>
    /// When true, the size's x and y are swapped, both on the label and in the size given to
    /// GameManager.
    /// </summary>
    public bool change;
    public SizeGame[] Size;
    public TimeGamePlay timeGame;
    public ScrollView scrollView;
    public Text coinSaga, coinLevel, coinWin;
    public Button winBackMap;
    public GameObject iap;
    public int coin;

    /// <summary>
    /// Index into Size; ButtonSize wraps it back to 0 after the last entry.
    /// </summary>
    private int currentSize;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // On first run the defaults, size 0 and the inspector's mission, are stored; later runs
        // load the saved values instead. Both keys are written together, so only one of them is
        // checked.
        if (PlayerPrefs.HasKey("CurrentSize") == false)
        {
            PlayerPrefs.SetInt("CurrentSize", currentSize);
            PlayerPrefs.SetInt("mission", (int)gameManager.mission);
        }
        else
        {
            currentSize = PlayerPrefs.GetInt("CurrentSize");
            gameManager.mission = (GameManager.Mission)PlayerPrefs.GetInt("mission");
        }
        if (PlayerPrefs.HasKey("Coin") == false)
        {
            coin = 0;
            PlayerPrefs.SetInt("Coin", coin);
        }
        else
        {
            coin = PlayerPrefs.GetInt("Coin");
        }
        SetSize();
        gameManager.gameObject.SetActive(false);
        mapUi.SetActive(true);
        gamePlayUi.SetActive(false);
        missionText.text = gameManager.mission.ToString();
        coinSaga.text = coin.ToString();
    }

    [ContextMenu("Delete")]
    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("map"))
        {
            // Scrolls to the last loaded map: index 3 gives x equal to -3 times the scroll step,
            // with y and z kept.
            scrollView.targetPosition = new Vector3(-PlayerPrefs.GetInt("map") * scrollView.scrollX.deltaFix, scrollView.transform.position.y, scrollView.transform.position.z);
        }
    }

    void SetSize()
    {
        if (change == true)
        {
            sizeText.text = Size[currentSize].size.y + " X " + Size[currentSize].size.x;
        }
        else
        {
            sizeText.text = Size[currentSize].size.x + " X " + Size[currentSize].size.y;
        }
    }

    public void LoadMap(int index)
    {
        if (change == true)
        {
            gameManager.sizeGame = new Vector2(Size[currentSize].size.y, Size[currentSize].size.x);
        }
        else
        {
            gameManager.sizeGame = Size[currentSize].size;
        }
        mapUi.SetActive(false);
        gamePlayUi.SetActive(true);
        winBackMap.gameObject.SetActive(false);
        gameManager.gameObject.SetActive(true);
        gameManager.LoadMap(index);
        // A direct call resets the count and restarts the coroutine even when the timer is already
        // enabled.
        timeGame.OnEnable();

        PlayerPrefs.SetInt("map", index);
        PlayerPrefs.SetInt("CurrentSize", currentSize);
        PlayerPrefs.SetInt("mission", (int)gameManager.mission);
    }

    public void RestartLevel()
    {
        gameManager.RandomPicture();
        timeGame.timeGame = 0;
        // Turning enabled off and on makes Unity call OnEnable, which restarts the count.
        timeGame.enabled = false;
        timeGame.enabled = true;
    }

    public void BackMap()
    {
        mapUi.SetActive(true);
        gamePlayUi.SetActive(false);
        gameManager.gameObject.SetActive(false);
    }

    public void ButtonSize()
    {
        currentSize++;
        if (currentSize >= Size.Length)
        {
            currentSize = 0; 
        }
        SetSize();
    }

    public void ButtonMission()
    {
        missionText.text = gameManager.ChangeMission().ToString();
    }

    public void WinGame()
    {
        winBackMap.gameObject.SetActive(true);
    }

    public void AddCoin(int coi)
    {
        coin += coi;
        coinSaga.text = coin.ToString();
        PlayerPrefs.SetInt("Coin", coin);
    }

    public void BonusCoin()
    {
        int bo = Size[currentSize].coin;
        if (gameManager.mission==GameManager.Mission.Normal)
        {
            // Normal, the easier mode, halves the reward with integer division, so 25 becomes 12.
            bo = bo / 2;
        }

        AddCoin(bo);

        coinWin.text = bo.ToString();
        coinWin.gameObject.GetComponent<Animation>().Play();
    }

    public void AddCoinSaga(int coin)
    {
        AddCoin(coin);
        if (coin>0)
        {
            coinWin.text = "+" + coin.ToString();
        }
        else
        {
            // Zero also lands in this branch and shows as -0.
            coinWin.text = "-" + (-coin).ToString();
        }
        coinWin.gameObject.GetComponent<Animation>().Play();
    }

    public void ShowIap()
    {
        iap.SetActive(true);
        coinSaga.gameObject.GetComponentInParent<Animation>().Play();
        // Scroll input stays off while the purchase panel is open; HideIap turns it back on.
        inputMobile.enabled = false;
    }

    public void HideIap()
    {
        iap.SetActive(false);
        inputMobile.enabled = true;
    }
}
