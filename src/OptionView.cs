/*
 * Options screen that saves sound, effect, notice and gyro toggles to PlayerPrefs and builds the
 * language choices. Awake wires the toggles, loads their saved values, hides the view and moves it
 * one width to the right. Start, which runs on first activation, labels the language toggles found
 * under Language. Picking one shows a restart notice, and its click applies the language through
 * ResetLanguage. While the screen is enabled, tutorialView is kept hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using WelteDor;
using System;

public class OptionView : MonoBehaviour
{
	public Transform Sound;
	public Transform SoundEffect;
	public Transform Notice;
	public Transform Gyro;
	public Transform SaveCloud;
	public Transform RestoreCloud;
	public Transform Review;
	public Transform Logout;
	public Transform Language;
	public GameObject tutorialView;

	public Text Caption;
	public Text Close;
	public Text Version;

	private int languageCode;

	public string reviewURL = "market://details?id=com.jaltelio.tapanimalads";

	void Awake()
	{
		// The listeners are added before isOn is loaded below, so loading the saved values also
		// writes them back through the setters.
		Sound.GetComponentInChildren<Toggle>().onValueChanged.AddListener(SetSound);
		SoundEffect.GetComponentInChildren<Toggle>().onValueChanged.AddListener(SetSoundEffect);
		Notice.GetComponentInChildren<Toggle>().onValueChanged.AddListener(SetNotice);
		Gyro.GetComponentInChildren<Toggle>().onValueChanged.AddListener(SetGyro);


		// A missing key defaults to on (1) for sound, effects and notice, and to off (0) for gyro.
		int sound = PlayerPrefs.HasKey("Sound") ? PlayerPrefs.GetInt("Sound") : 1;
		int soundEffect = PlayerPrefs.HasKey("SoundEffect") ? PlayerPrefs.GetInt("SoundEffect") : 1;
		int notice = PlayerPrefs.HasKey("Notice") ? PlayerPrefs.GetInt("Notice") : 1;
		int gyro = PlayerPrefs.HasKey("Gyro") ? PlayerPrefs.GetInt("Gyro") : 0;

		Notice.GetComponentInChildren<Toggle>().isOn = (notice == 1);
		Gyro.GetComponentInChildren<Toggle>().isOn = (gyro == 1);
		Sound.GetComponentInChildren<Toggle>().isOn = (sound == 1);
		SoundEffect.GetComponentInChildren<Toggle>().isOn = (soundEffect == 1);

		gameObject.SetActive(false);
		// Placing the view one panel width to the right keeps it off screen until it is shown.
		transform.localPosition = new Vector3((transform as RectTransform).rect.width, 0f);

		Version.text = "v " + Application.version;
	}

	void Start()
	{
		// A value of -1 when nothing is saved means no language toggle starts checked.
		languageCode = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetInt("Language") : -1;

		int pos = RDLanguageCode.GetHeadPosition();
		while (pos > 0)
		{
			RDLanguageCode code = RDLanguageCode.GetNext(ref pos);
			if (!string.IsNullOrEmpty(code.UI))
			{
				Transform tm = Language.Find(code.UI);
				if (tm != null)
				{
					if (languageCode == code.Index)
						tm.GetComponentInChildren<Toggle>().isOn = true;
					tm.GetComponentInChildren<Text>().text = code.Name;
					// code is declared inside the loop, so each lambda captures its own row's
					// language.
					tm.GetComponentInChildren<Toggle>().onValueChanged.AddListener(
						(on) =>
						{
							if (on)
							{
								MsgPopup.Show(RDStringWord.GetAt(StringWord.Notice).ToString(),
											RDMsgPopupButtons.GetAt(MsgPopupButtons.Ok), 
											RDStringWord.GetAt(StringWord.MpRestartChangeLanguage).ToString());
								// The handler does not read ok, so the language is applied
								// whatever the popup click reports.
								MsgPopup.onClick += 
									(ok) => 
									{
										ResetLanguage(code.Index);
									};
							}
						});
				}
			}
		}

		RefleshText();

		// The "Develop" child is hidden outside debug builds.
		if (!Debug.isDebugBuild)
		{
			Transform trans = transform.Find("Develop");
			if (trans != null)
				trans.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		if (tutorialView != null)
			tutorialView.SetActive(false);
	}

	void OnDisable()
	{
		if (tutorialView != null)
			tutorialView.SetActive(true);
	}

	public void RefleshText()
	{
		Sound.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Sound).ToString();
		SoundEffect.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.SoundEffect).ToString();
		Notice.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Notice).ToString();
		Gyro.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Gyro).ToString();
		SaveCloud.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.SaveCloud).ToString();
		RestoreCloud.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.RestorationCloud).ToString();
		Review.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Review).ToString();
		Logout.GetComponentInChildren<Text>().text = SfRsdData<RDStringWord>.GetAt((int)StringWord.Logout).ToString();

		Caption.text = RDStringWord.GetAt(StringWord.Option);
		Close.text = RDStringWord.GetAt(StringWord.Close);
	}

	public void SetSound(bool on)
	{
		PlayerPrefs.SetInt("Sound", on ? 1 : 0);
	}

	public void SetSoundEffect(bool on)
	{
		PlayerPrefs.SetInt("SoundEffect", on ? 1 : 0);
	}

	public void SetNotice(bool on)
	{
		PlayerPrefs.SetInt("Notice", on ? 1 : 0);
	}

	public void SetGyro(bool on)
	{
		PlayerPrefs.SetInt("Gyro", on ? 1 : 0);
	}

	public void ResetLanguage(int code)
	{
		RDLanguageCode lcode = RDLanguageCode.GetAt(code);
		// A valid code is saved and pushed to RDStrings, then MainFrame on the parent refreshes
		// its texts.
		if (lcode != null)
		{
			// GetInt gives 0 for a missing key, so a missing key counts as a change as well.
			if (!PlayerPrefs.HasKey("Language") || PlayerPrefs.GetInt("Language") != code)
			{
				PlayerPrefs.SetInt("Language", code);
				RDStrings.Code = code;
				MainFrame mainframe = transform.parent.GetComponent<MainFrame>();
				if (mainframe != null)
					mainframe.ResetText();
			}
		}
		else
		{
			// An unknown code falls back to the system language and then to the current
			// RDStrings.Code. The call then repeats with that index.
			lcode = RDLanguageCode.GetCode(Application.systemLanguage.ToString());
			if (lcode == null)
				lcode = RDLanguageCode.GetAt(RDStrings.Code);
			languageCode = lcode.Index;
			ResetLanguage(lcode.Index);
		}
	}

	public void OnReview()
	{
		Application.OpenURL(reviewURL);
	}
}
