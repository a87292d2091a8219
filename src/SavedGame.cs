/*
 * Persists game state to a file under the app's persistent data path and grants a rest bonus for
 * time away. Awake loads the file, which also sets the last-saved time, then runs CheckRestBonus.
 * Pausing or quitting saves with the current time, resuming runs the bonus check again, and
 * AutoSave writes every autoSaveDistance seconds while enabled. The file holds the JSON from
 * GetData, encrypted by Crypto and written with BinaryFormatter.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Advertisements;

public class SavedGame : MonoBehaviour {
    public string path = "savedGames.gd";
    public float autoSaveDistance = 10.0f;

    [System.Serializable]
    public class NotificationEvent : UnityEngine.Events.UnityEvent {
        public void InvokeAt(string message, int second) {
            object[] param = { message, second };
            Invoke(param);
        }
    }

    /// <summary>
    /// Throws for any type the formatter asks it to bind, so such a file fails in Load and is read
    /// as empty data.
    /// </summary>
    private sealed class StringOnlyBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            throw new SerializationException("Unexpected type in saved game: " + typeName);
        }
    }

    /// <summary>
    /// Cap in minutes: 180 allows at most 10800 seconds of counted rest.
    /// </summary>
    public float maxRestBonusMinute = 3 * 60;
    public float minRestBonusMinute = 1;
    
    private bool IsAutoSaving = false;
    private long lastSavedPlayTimeTick;

    // Use this for initialization
    private void Awake () {
        if (string.IsNullOrEmpty(path)) {
            path = "savedGames.gd";
        }

        Application.logMessageReceived += OnLogMessageReceived;
        path = string.Format("{0}/{1}", Application.persistentDataPath, path);
        // Load must come before CheckRestBonus, since SetData sets lastSavedPlayTimeTick from the
        // saved "date".
        Load();

        CheckRestBonus();
    }
    
    private void OnEnable() {
        StartCoroutine(AutoSave());
    }

    private void OnDestroy() {
        Application.logMessageReceived -= OnLogMessageReceived;
        Debug.Log("SavedGame - OnDestroy");
    }

    private void OnLogMessageReceived(string logText, string stackTrace, LogType type) {
    }

    private void OnApplicationPause(bool pause) {
        if (pause == false) {
            CheckRestBonus();
        }
        else {
            // Marks the pause time; GetData also writes the current time as "date".
            lastSavedPlayTimeTick = DateTime.Now.Ticks;
            string data = GetData();
            Save(data);
        }
    }

    public void Quit() {
        OnApplicationPause(true);
    }

    private void OnApplicationQuit() {
        OnApplicationPause(true);
    }

	public void Load() {
        string json = string.Empty;
        // Any failure, from a decryption error to a wrong type, leaves json empty, so SetData is
        // reached on every path.
        try {
            if (File.Exists(path)) {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new StringOnlyBinder();
                using FileStream file = File.Open(path, FileMode.Open);

                json = (string)formatter.Deserialize(file);
                if (json == null) {
                    json = string.Empty;
                }
                else {
                    json = Crypto.Decrypt(json);
                }
            
                file.Close();
            }
        }
        catch {
            json = string.Empty;
        }

        SetData(json);
    }
	
	public void Save() {
        Save(GetData());
	}

    public void Save(string data) {
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream file = File.Create(path);

        formatter.Serialize(file, Crypto.Encrypt(data));
        file.Close();
    }

    /// <summary>
    /// Builds a JSON object holding the time in ticks unless includeDate is false, then lets items,
    /// money and vitality add their own keys.
    /// </summary>
    public string GetData(bool includeDate = true) {
        JSONClass node = new JSONClass();

        if (includeDate == true) {
            node["date"] = DateTime.Now.Ticks.ToString();
        }

        SfItemFactory.Serialize(node);
        GameMoney.Serialize(node);
        Vitalitys.Serialize(node);

        return node.ToString();
    }

    public void SetData(string data) {
        JSONClass node = null;
        try {
            // Reset first so data without a "date" gets no rest bonus.
            lastSavedPlayTimeTick = 0;
            node = JSON.Parse(data) as JSONClass;
            if (node != null) {
                var jdTime = node["date"] as JSONData;
                if (jdTime != null) {
                    lastSavedPlayTimeTick = jdTime.AsLong;
                }
            }

            GameMoney.Deserialize(node);
            Vitalitys.Deserialize(node);
            SfItemFactory.Deserialize(node);
        }
        catch (Exception ex) {
            Debug.Log(ex.ToString());

            // When parsing produced no node, it retries with empty data.
            if (node == null) {
                SetData(string.Empty);
            }
        }
    }

    private void CheckRestBonus() {
        if (lastSavedPlayTimeTick > 0) {
            // Whole seconds since the saved time; for example, 5 hours away gives 18000.
            float elapsedTime = (int)((DateTime.Now.Ticks - lastSavedPlayTimeTick) / System.TimeSpan.TicksPerSecond);
            lastSavedPlayTimeTick = 0;

            if (elapsedTime > 0) {
                float remain = 0;
                // The excess past the cap is split off: 18000 seconds with a 180-minute cap gives
                // elapsedTime 10800 and remain 7200.
                if (elapsedTime > maxRestBonusMinute * 60) {
                    remain = elapsedTime - maxRestBonusMinute * 60;
                    elapsedTime = maxRestBonusMinute * 60;
                }

                double prevVitality = Vitalitys.Vitality;
                MainApp.Run(elapsedTime);
                // Only the vitality gained over the capped span counts as bonus; any gain from
                // remain is kept without a popup.
                double bonus = Vitalitys.Vitality - prevVitality;
                MainApp.Run(remain);

                // The bonus is taken back and paid through PayRestBonus only after more than
                // minRestBonusMinute (60 seconds at 1); shorter breaks keep the gain directly.
                if (bonus > 0 && elapsedTime > minRestBonusMinute * 60) {
                    Vitalitys.Vitality -= bonus;
                    StartCoroutine(PayRestBonus(bonus));
                }
            }
        }
    }

    /// <summary>
    /// After one second, replaces any open popup with a bonus popup whose button offers an ad for
    /// double when the internet is reachable. Declining, having no ad option, or not finishing the
    /// ad adds the bonus at once. A finished ad doubles it and adds it on the second popup's click.
    /// </summary>
    private IEnumerator PayRestBonus(double bonus) {
        yield return new WaitForSeconds(1);

        if (MsgPopup.IsShow) {
            MsgPopup.Hide();
        }

        WelteDor.MsgPopupButtons popupButton = (GARDETRAApplication.internetReachability ? WelteDor.MsgPopupButtons.GettingDoubleByAds : WelteDor.MsgPopupButtons.Ok);

        MsgPopup.Show(new object[] { MyUtils.DoubleToString(bonus), WelteDor.SfRsdData<WelteDor.RDMsgPopupStyle>.GetAt((int)WelteDor.MsgPopupStyle.RestBonus), WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.MpRecvVitalityDesc).ToString(), WelteDor.SfRsdData<WelteDor.RDMsgPopupButtons>.GetAt((int)popupButton), false });
        MsgPopup.onClick += delegate (bool ok) {
            if (ok && popupButton == WelteDor.MsgPopupButtons.GettingDoubleByAds && GARDETRAApplication.internetReachability) {
                InterAds.Show(delegate (ShowResult result) {
                    if (result == ShowResult.Finished) {
                        if (SfIWatchAds.Instance != null) {
                            SfIWatchAds.Instance.Use();
                        }

                        // The closures share bonus, so the doubled value is what the second click
                        // adds.
                        bonus *= 2;
                        MsgPopup.Show(new object[] { MyUtils.DoubleToString(bonus), WelteDor.SfRsdData<WelteDor.RDMsgPopupStyle>.GetAt((int)WelteDor.MsgPopupStyle.RestBonus), WelteDor.SfRsdData<WelteDor.RDStringWord>.GetAt((int)WelteDor.StringWord.MpRecvVitalityDesc).ToString(), WelteDor.SfRsdData<WelteDor.RDMsgPopupButtons>.GetAt((int)WelteDor.MsgPopupButtons.Ok), true });
                        MsgPopup.onClick += delegate (bool ok2) {
                            Vitalitys.Vitality += bonus;
                        };
                    }
                    else {
                        Vitalitys.Vitality += bonus;
                    }
                });
            }
            else {
                Vitalitys.Vitality += bonus;
            }
        };
    }

    IEnumerator AutoSave() {
        // The flag keeps a later OnEnable from starting a second save loop while one is running.
        if (IsAutoSaving == false) {
            IsAutoSaving = true;
            while (this.enabled) {
                yield return new WaitForSeconds(autoSaveDistance);
                Save(GetData());
            }
            IsAutoSaving = false;
        }
    }
}
