/*
 * Places a cargo area on the trailer or floor beneath it and, for an unload area, decides the win.
 * Start lifts the area 500 units and casts down to find its support; unload areas then collect
 * every Cargo-tagged object present at that moment. Update counts cargo whose Cargocontrol reports
 * both unloaded and inUnloadArea, and the trigger callbacks keep those flags in step.
 */
using UnityEngine;

public class CargoAreaControl : MonoBehaviour {

    public bool isUnloadArea = false;
    public GameObject[] cargos;
    public Cargocontrol[] cargoControls;

    public int unloadedCargoCount = 0;


    void Start()
    {
        transform.position = transform.position + Vector3.up * 500;
        // Hits come back in no guaranteed order and every matching hit is applied, so a later
        // Trailer or Floor hit overrides an earlier one.
        RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.down, Vector3.down);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag.Equals("Trailer"))
            {
                transform.position = hits[i].point + Vector3.up * 0.05f;
                transform.parent = hits[i].collider.transform.root;
                transform.localPosition = new Vector3(0, 0.5f, 0);
                transform.localRotation = Quaternion.Euler(Vector3.zero);
                transform.localScale = new Vector3(3.5f,2.439f,1.25f);
                // Clearing the parent keeps the world pose just set, so the area does not follow
                // the trailer afterwards.
                transform.parent = null;
            }
            else if (hits[i].collider.tag.Equals("Floor"))
            {
                transform.position = hits[i].point + Vector3.up * 0.25f;
            }
        }
        if (isUnloadArea)
        {
            cargos = GameObject.FindGameObjectsWithTag("Cargo");
            if (cargos.Length > 0)
            {
                cargoControls = new Cargocontrol[cargos.Length];
                for (int i = 0; i < cargoControls.Length; i++)
                {
                    cargoControls[i] = cargos[i].GetComponent<Cargocontrol>();
                }
            }
        }
        
    }

    void Update()
    {
        if (GameData.isWin)
        {
            return;
        }

        if (isUnloadArea)
        {
            unloadedCargoCount = 0;
            for (int i = 0; i < cargoControls.Length; i++)
            {
                if (cargoControls[i].unloaded && cargoControls[i].inUnloadArea)
                {
                    unloadedCargoCount++;
                }
            }
            // The win also waits for the crane disc to stop moving; SetWin is called each frame
            // until GameData.isWin turns true.
            if (unloadedCargoCount == cargoControls.Length && !CraneControl.GetInstance().inMovingDisc)
            {
                Debug.Log("GameWin");
                GameMain.GetInstance().SetWin();
            }
        }
    }

    

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Cargo") && isUnloadArea)
        {
            other.gameObject.GetComponent<Cargocontrol>().inUnloadArea = true;
            other.gameObject.GetComponent<Cargocontrol>().unloadArea = gameObject;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Cargo"))
        {
            if (isUnloadArea)
            {
                Debug.Log("Set " + other.gameObject.name + "UnloadArea false : " + Time.time);
                // Cargo already marked unloaded keeps its area, so it still counts toward the win
                // after leaving the trigger.
                if (!other.gameObject.GetComponent<Cargocontrol>().unloaded)
                {
                    other.gameObject.GetComponent<Cargocontrol>().inUnloadArea = false;
                    other.gameObject.GetComponent<Cargocontrol>().unloadArea = null;
                }
            }
            else
            {
                // Leaving a load area hides its first child by shrinking it to zero.
                transform.GetChild(0).localScale = Vector3.zero;
            }
        }
    }
   
}
