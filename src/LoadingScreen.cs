using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelteDor;

public class LoadingScreen : MonoBehaviour
{
    public Text introText;

	void Start ()
    {
        // 버전
        if (introText != null)
        {
            introText.text = "v" + Application.version;
        }

        StartCoroutine(LoadAsync("level0"));
	}

    private IEnumerator LoadAsync(string scene)
    {
        yield return new WaitForSeconds(0.5f);
#if RSD_SFL_SINGLE_THREAD
        GARDETRAApplication.Initialize(true);
#else
        GARDETRAApplication.Initialize(false);
#endif // RSD_SFL_SINGLE_THREAD

        if (false == GARDETRAApplication.IsInitialize)
        {
            yield return null;
        }
        // 인트로
        List<RDIntroduction> intros = new List<RDIntroduction>();
        float introElapsedTime = 0;
        RDIntroduction introData = null;
        int pos = SfRsdData<RDIntroduction>.GetHeadPosition();
        while (pos > 0)
        {
            introData = SfRsdData<RDIntroduction>.GetNext(ref pos);
            intros.Add(introData);
        }

        if (introText != null && intros.Count > 0)
        {
            introData = intros[Random.Range(0, intros.Count)];
            introText.text = introData.Desc;
        }

        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        ao.allowSceneActivation = false;

        while (!ao.isDone)
        {
            if (introData != null && introText != null)
            {
                introElapsedTime += Time.deltaTime;

                if (introElapsedTime >= introData.Duration)
                {
                    introData = intros[Random.Range(0, intros.Count)];
                    introText.text = introData.Desc;
                    introElapsedTime = 0f;
                }
            }
            // [0, 0.9] > to Allow Scene Activation
            if (ao.progress == 0.9f)
                ao.allowSceneActivation = true;

            yield return null;
        }
    }
}
