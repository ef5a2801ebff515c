/*
 * Wires the referenced button so that a click loads the scene named scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loader : MonoBehaviour {


    public Button butt;
    void Start()
    {
        
        Button btn = butt.GetComponent<Button>();
        btn.onClick.AddListener(TaskOnClick);
    }
    void TaskOnClick()
    {
        Application.LoadLevel("scene");

    }
}
