/*
 * Shows a row of widgets one at a time. Start shrinks all but the first to zero scale. Each click
 * on buttons[0] hides the current widget and shows the next, and a click while the last one is
 * showing destroys this object.
 */
using UnityEngine;

public class DisplayWidgetsControl : MonoBehaviour {

    public GameObject[] widgets;
    public tk2dUIItem[] buttons;

    //字数
    int currnetWord;
    float time = 0.5f;
    void OnEnable() {
        buttons[0].OnClick += OnDestroyDisplay;
    }

    void OnDisable() {
        buttons[0].OnClick -= OnDestroyDisplay;
    }

    void Start() {
        for (int i = 1; i < widgets.Length ; i++) {
            widgets[i].transform.localScale = Vector3.zero;
        }
    }

    void Update() {
    }

    void OnDestroyDisplay() {
        // currnetWord starts at 0 by default, so the first widget is the one left visible.
        if (currnetWord == widgets.Length - 1) {
            widgets[currnetWord].transform.localScale = Vector3.one;
            Destroy(gameObject);
        } else {
            widgets[currnetWord].transform.localScale = Vector3.zero;
            currnetWord++;
            widgets[currnetWord].transform.localScale = Vector3.one;
        }
    }
}
