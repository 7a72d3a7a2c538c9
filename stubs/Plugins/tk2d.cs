// Stand-in for the 2D Toolkit plug-in (tk2d): UI items, toggles, buttons, sprites, text meshes and
// a sprite animator. They keep their state; the start presses, releases and clicks them.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
    public event Action OnClick;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    bool isPressed;

    bool Answers { get { return enabled && gameObject.activeInHierarchy; } }

    public void Press() {
        if (!Answers) return;
        isPressed = true;
        OnDownUIItem?.Invoke(this);
    }
    public void Release() {
        if (!Answers || !isPressed) return;
        isPressed = false;
        OnUpUIItem?.Invoke(this);
        OnClick?.Invoke();
    }
    public void Click() {
        Press();
        Release();
    }
}

public class tk2dUIToggleButton : MonoBehaviour {
    public GameObject onStateGO;
    public GameObject offStateGO;
    public event Action<tk2dUIToggleButton> OnToggle;
    bool isOn;

    public bool IsOn {
        get { return isOn; }
        set {
            if (isOn == value) return;
            isOn = value;
            if (onStateGO != null) onStateGO.SetActive(isOn);
            if (offStateGO != null) offStateGO.SetActive(!isOn);
            OnToggle?.Invoke(this);
        }
    }

    public void Click() {
        if (enabled && gameObject.activeInHierarchy) IsOn = !IsOn;
    }
}

public class tk2dButton : MonoBehaviour {
    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonUpEvent;

    public void Press() {
        if (enabled && gameObject.activeInHierarchy) ButtonDownEvent?.Invoke(this);
    }
    public void Release() {
        if (enabled && gameObject.activeInHierarchy) ButtonUpEvent?.Invoke(this);
    }
}

public class tk2dSprite : MonoBehaviour {
    public Color color = new Color(1, 1, 1, 1);
}

public class tk2dTextMesh : MonoBehaviour {
    public string text = "";
    /// <summary>
    /// Commit does nothing here; in 2D Toolkit it rebuilds the text mesh so that a changed text is
    /// shown.
    /// </summary>
    public void Commit() { }
}

public class tk2dSpriteAnimator : MonoBehaviour {
    public bool Playing;
    public string CurrentClip;
    /// <summary>
    /// Play only records the clip name and sets Playing: no frames advance, and a clip that does
    /// not loop never stops by itself, unlike in 2D Toolkit.
    /// </summary>
    public void Play(string name) {
        CurrentClip = name;
        Playing = true;
    }
    public void Stop() { Playing = false; }
}

public class tk2dUIManager : MonoBehaviour { }
