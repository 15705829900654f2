/*
 * Modal popup: Awake centers it on FrontCanvas and turns off MainCanvas raycasting, so the main
 * screen ignores taps until CloseWindow turns raycasting back on and destroys the window.
 */
using UnityEngine;

public class TodayFirstWindow : MonoBehaviour {

    void Awake()
    {
        this.transform.SetParent(GameObject.Find("FrontCanvas").transform);
        this.transform.localPosition = Vector2.zero;
        this.transform.localScale = Vector2.one;

        GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
    }

    public void CloseWindow()
    {
        GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        Destroy(this.gameObject);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
