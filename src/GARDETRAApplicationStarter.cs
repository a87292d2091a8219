/*
 * Parses the data table from an assigned TextAsset once per process. If targetScene differs from
 * the active scene, the text is parsed on a worker thread and the target scene then loads
 * asynchronously. Otherwise the text is parsed at once.
 */
using System.Threading;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GARDETRAApplicationStarter : MonoBehaviour
{
    public TextAsset rsdData;
    public string targetScene = "level0";
    public bool destroyOnStart = true;

    public static bool IsStarted = false;

    void Awake()
    {
        if (!IsStarted && rsdData != null)
        {
            IsStarted = true;

            if (!string.IsNullOrEmpty(targetScene) && targetScene.CompareTo(SceneManager.GetActiveScene().name) != 0)
            {
                StartCoroutine(RunAsync());
                return;
            }
            else
            {
                LoadData(rsdData.ToString());
            }
        }

        // The coroutine path returns before this line, so that component is not destroyed here.
        if (destroyOnStart || !Debug.isDebugBuild)
            Destroy(this, 0.1f );
    }

    void LoadData(object obj)
    {
        string text = obj as string;
        WelteDor.SfRsdTable.LoadFromText(text, WelteDor.RsdTableFormat.Client);
    }

    IEnumerator RunAsync()
    {

        Thread worker = new Thread(LoadData);
        worker.Start(rsdData.ToString());

        // Yields one frame at a time until the worker ends, so the scene never loads before the
        // table is parsed.
        while (worker.IsAlive)
            yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(targetScene);

        if (ao != null)
        {
            ao.allowSceneActivation = false;

            while (!ao.isDone)
            {
                // Unity holds progress at 0.9 while activation is off, so allowing activation then
                // lets the load complete.
                if (ao.progress == 0.9f)
                    ao.allowSceneActivation = true;

                yield return null;
            }
        }
   }
}
