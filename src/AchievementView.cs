using UnityEngine;

/// <summary>
/// Starts one view width to the right, off screen, as the option panel does.
/// </summary>
public class AchievementView : MonoBehaviour {
    public GameObject ItemPrefab;

    private void Awake() {
        this.transform.localPosition = new Vector3((transform as RectTransform).rect.width, 0);
    }

    void Start () {
		
	}
	
    public void RefleshText() {
    }
}
