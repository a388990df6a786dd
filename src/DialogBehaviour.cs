using UnityEngine;

public class DialogBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void PlayStartAnimation()
    {
        
    }
    void PlayStopAnimation()
    {
        GetComponent<Animator>().Play("OkStopAnimation");
        GetComponentInParent<OkDialogScript>().DestroyObject();
    }

    public void HideAnimation()
    {
        PlayStopAnimation();
    }
}
