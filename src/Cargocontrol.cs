/*
 * Reacts to a cargo piece touching anything other than the crane disc. While being lowered, it is
 * let go as a free rigidbody, the disc is told to rise if this is the crane's loaded cargo, and it
 * is marked unloaded if inside an unload area. A collision while the crane body or hander is
 * turning drops it the same way without marking it unloaded. Falling below y 0 ends the game.
 */
using UnityEngine;

public class Cargocontrol : MonoBehaviour {

    public bool unloading = false;
    public bool unloaded = false;
    public bool inUnloadArea = false;

    public GameObject unloadArea;
    
    private float cargoHeight = 2.6f;

    void Start()
    {
        inUnloadArea = false;
    }

    void Update()
    {
        if(transform.position.y < 0)
        {
            // Making it kinematic stops further falling once the game is lost.
            rigidbody.isKinematic = true;
            GameData.isGameOver = true;
        }
    }

    

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject != CraneControl.GetInstance().disc.gameObject)
        {
            if (unloading)
            {
                transform.parent = null;
                rigidbody.constraints = RigidbodyConstraints.None;
                rigidbody.isKinematic = false;
                
                if (CraneControl.GetInstance().loadedCargo == this)
                {
                    CraneControl.GetInstance().disc.BeginRaiseDisc();
                }
                unloading = false;

                if (inUnloadArea)
                {
                    unloaded = true;
                    if (unloadArea != null)
                    {
                        // Hides the area's first child as soon as the cargo lands in it.
                        unloadArea.transform.GetChild(0).localScale = Vector3.zero;
                    }
                }
                CraneControl.GetInstance().disc.stopRotation = true;
            }
            else
            {
                if (CraneControl.GetInstance().bodyRotationDirection != 0f || CraneControl.GetInstance().handerRotationDirection != 0f)
                {
                    transform.parent = null;
                    rigidbody.constraints = RigidbodyConstraints.None;
                    rigidbody.isKinematic = false;

                    if (CraneControl.GetInstance().loadedCargo == this)
                    {
                        CraneControl.GetInstance().disc.BeginRaiseDisc();
                    }
                    unloading = false;
                    CraneControl.GetInstance().disc.stopRotation = true;
                }
            }
        }
        
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        // Any contact ending, including with the disc, lets the disc rotate again.
        CraneControl.GetInstance().disc.stopRotation = false;
    }
}
