/*
 * Runs in the first scene: hides jiankang, goes straight through the init chain to load build
 * index 1, and creates the MyGameManagerController instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏初始化 管理器
/// </summary>
public class InitManager : MonoBehaviour {

    public GameObject jiankang;
    public GameObject _loading;
    private void Awake()
    {
        Debug.Log("killer--InitManager--Awake");
        jiankang.SetActive(false);
        StartAndroidInit();
        // Still runs after StartGame, because LoadScene only switches scenes at the end of the
        // frame.
        MyGameManagerController.GetInstance();
    }

    void Test()
    {
    }

    void Start()
    {
    }

    void StartAndroidInit()
    {
        Debug.Log("killer--InitManager--StartAndroidInit");
        InitSucced();
    }
    private void InitSucced()
    {
        StartGame();
    }
     void StartGame()
    {
        SceneManager.LoadScene(1);
    }
    void Func()
    {
        StartGame();
    }
}
