using UnityEngine;

/// <summary>
/// Starts one screen width to the right, off screen.
/// </summary>
public class AchievementView : MonoBehaviour {
    public GameObject ItemPrefab;

    private void Awake() {
        this.transform.localPosition = new Vector3(Screen.currentResolution.width, 0);
    }

    void Start () {
		
	}
	
    public void RefleshText() {
    }
}
