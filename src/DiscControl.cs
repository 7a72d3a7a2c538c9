/*
 * Moves the crane's hanging disc through a lower-then-raise cycle, which
 * CraneControl.OnLoadButtonClick starts by calling BeginDownDisc. Update steps the disc toward
 * targetPosition each frame. BeginRaiseDisc turns back toward the crane's minimum cord point, and
 * EndRaiseDisc ends the cycle: it clears crane.inMovingDisc and swaps crane.loadedCargo between
 * empty and the picked cargo. A cargo is attached by parenting it to the disc and released by
 * unparenting it. Whenever physics drives the disc or the current cargo, their speed is capped at
 * moveMaxSpeed.
 */
using UnityEngine;

public class DiscControl : MonoBehaviour {

    /// <summary>
    /// Speed cap for physics motion, and the step speed for scripted moves, in units per second.
    /// </summary>
    public float moveMaxSpeed = 1;

    /// <summary>
    /// 机械手的wrapper类
    /// </summary>
    public CraneControl crane;

    /// <summary>
    /// 状态判断相关
    /// </summary>
    public bool isUping, isDowning;
    /// <summary>
    /// Set by BeginDownDisc when the ray below hit a cargo not yet unloaded; decides whether
    /// raising attaches that cargo.
    /// </summary>
    public bool getCargo;
    public Cargocontrol currentCargo;
    
    /// <summary>
    /// 编辑器显示机械手牵引的四级起重机器
    /// </summary>
    public GameObject discGameobject;

    /// <summary>
    /// 编辑器显示卡车
    /// </summary>
    public GameObject trailer;


    /// <summary>
    /// 判断移动的目的点距离相关的 
    // 如果distance大于 > minDistance 还需要移动 否则停止移动
    // minDistance 为 0.2
    // （也可以改变 但是要保险重置后停止转动 不然会有问题 重置后在每帧判断distance是否大于2剩下就麻烦了）
    /// </summary>
    private float minDistance = 0.2f;

    /// <summary>
    /// 判断完全落到地上之后是停止转动 没有放下不停转动
    /// </summary>
    public bool stopRotation = true;
    
    /// <summary>
    /// Goal of scripted moves: the ray's hit point while lowering, and the crane's rest point while
    /// raising.
    /// </summary>
    public Vector3 targetPosition = new Vector3(0, 0, 0);

    void Start() {

        isUping = false;
        isDowning = false;
    }

    void Update() {

        if (GameData.isStop || GameData.isGameOver) {
            return;
        }
        // Only physics-driven motion is clamped; kinematic moves use Translate below.
        if (!rigidbody.isKinematic &&rigidbody.velocity.magnitude > moveMaxSpeed) {
            rigidbody.velocity = rigidbody.velocity.normalized * moveMaxSpeed;
        }
        if (currentCargo != null && !currentCargo.rigidbody.isKinematic&& currentCargo.rigidbody.velocity.magnitude > moveMaxSpeed) {
            currentCargo.rigidbody.velocity = currentCargo.rigidbody.velocity.normalized * moveMaxSpeed;
        }
        // With stopRotation false, the disc eases back to level: each frame every angle loses
        // deltaTime/5 of itself (10° at 0.02 s becomes 9.96°). Once the combined size is at most
        // 1°, it snaps to zero and stops.
        if (stopRotation) {
        } else {
            if (GetEulerAngles().magnitude > 1) {
                transform.localRotation = Quaternion.Euler(GetEulerAngles() * (1 - Time.deltaTime / 5));
            } else {
                if (transform.localRotation.eulerAngles != Vector3.zero) {
                    transform.localRotation = Quaternion.Euler(Vector3.zero);
                    stopRotation = true;
                }
            }
        }

        // Carrying a load means this cycle is a placement, not a pickup.
        if (crane.loadedCargo!=null) {
            if (isDowning) {
                Vector3 resultDir;
                // Over a recorded trailer, the disc aims at a point cargoHeight above the
                // trailer's origin. Within 0.1 of that point, or with no trailer, it drops
                // straight down.
                if (trailer!=null && Vector3.Distance(trailer.transform.position+ Vector3.up * crane.cargoHeight, transform.position) > 0.1f) {
                    resultDir = (trailer.transform.position + Vector3.up * crane.cargoHeight - transform.position).normalized;
                } else {
                    resultDir = Vector3.down;
                }
                transform.Translate(resultDir * moveMaxSpeed * Time.deltaTime, Space.World);

                
            } else if (isUping) {
                transform.Translate((targetPosition - transform.position).normalized * moveMaxSpeed * Time.deltaTime, Space.World);
                if (Vector3.Distance(targetPosition, transform.position) < minDistance) {
                    EndRaiseDisc();
                }
            }
        } else {
            if (isDowning) {
                if (getCargo) {
                    // While still kinematic, the disc is moved by script toward the cargo's top.
                    // On arrival it is handed to physics, with no constraints and a push toward
                    // the target.
                    if (rigidbody.isKinematic) {//将要离地
                        transform.Translate((targetPosition - transform.position).normalized * moveMaxSpeed * Time.deltaTime, Space.World);
                        if (Vector3.Distance(targetPosition, transform.position) < minDistance) {
                            rigidbody.isKinematic = false;
                            rigidbody.constraints = RigidbodyConstraints.None;//不受约束
                            rigidbody.velocity = (targetPosition - transform.position).normalized * moveMaxSpeed;
                        }
                    } else {
                        // Once physics has nearly stopped it, at a speed under 0.05, raising
                        // begins.
                        if (rigidbody.velocity.magnitude < 0.05f) {
                            BeginRaiseDisc();
                        }
                    }
                } else {
                    // Empty drop: move to the hit point, then raise once within minDistance.
                    transform.Translate((targetPosition - transform.position).normalized * moveMaxSpeed * Time.deltaTime, Space.World);
                    if (Vector3.Distance(targetPosition, transform.position) < minDistance) {
                        BeginRaiseDisc();
                    }
                }
            } else if (isUping) {
                transform.Translate((targetPosition - transform.position).normalized * moveMaxSpeed * Time.deltaTime, Space.World);
                if (Vector3.Distance(targetPosition, transform.position) < minDistance) {
                    EndRaiseDisc();
                }
            }
        }
    }

    public void BeginDownDisc() {
        // Picks the lowering target by casting a ray down. With a load, the cast starts 0.3 below
        // the disc, and a hit whose root is tagged Trailer records that trailer. Without a load, a
        // hit on a Cargo-tagged object not yet unloaded becomes currentCargo: the target takes its
        // x and z, and its rotation is stored for the crane to hold.
        isDowning = true;
        isUping = false;
        rigidbody.isKinematic = true;
        if (crane.loadedCargo != null) {
            currentCargo.rigidbody.isKinematic = false;
            currentCargo.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            currentCargo.unloading = true;
            RaycastHit hit;
            // On a miss, targetPosition keeps its previous value.
            if (Physics.Raycast(transform.position + Vector3.down* 0.3f, Vector3.down, out hit)) {
                if (hit.collider.gameObject.transform.root.gameObject.tag.Equals("Trailer")) {
                    trailer = hit.collider.gameObject.transform.root.gameObject;
                }else {
                    trailer = null;
                }
                targetPosition = hit.point;
            } else {
                trailer = null;
            }
        } else {
            RaycastHit hit;
            if (Physics.Raycast(transform.position , Vector3.down, out hit)) {
                targetPosition = hit.point;
                if (hit.collider.gameObject.tag.Equals("Cargo")&& ! hit.collider.gameObject.GetComponent<Cargocontrol>().unloaded) {
                    getCargo = true;
                    currentCargo = hit.collider.gameObject.GetComponent<Cargocontrol>();
                    targetPosition.x = currentCargo.gameObject.transform.position.x;
                    targetPosition.z = currentCargo.gameObject.transform.position.z;
                    CraneControl.GetInstance().cargoTargetRotation = currentCargo.transform.rotation.eulerAngles;

                }else {
                    getCargo = false;
                    currentCargo = null;
                }
            } else {
                getCargo = false;
                currentCargo = null;
            }
        }
    }

    public void BeginRaiseDisc() {
        CraneControl.GetInstance().moveSound.Stop();
        isDowning = false;
        isUping = true;
        // Rises to the arm point lowered by the current minimum cord, the same rest point
        // CraneControl uses.
        targetPosition = crane.discHorizontalPoint.transform.position + Vector3.down * crane.currentCordMinLenght;
        rigidbody.isKinematic = false;
        
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        
        if (crane.loadedCargo == null) {
            if (getCargo) {
                // Parenting makes the cargo follow the disc's Translate calls; making it kinematic
                // keeps physics from pulling it away.
                currentCargo.transform.parent = this.transform;
                currentCargo.rigidbody.isKinematic = true;
            } else {

            }
        } else {
            // Placing: unparenting and turning physics on leaves the load where it is.
            crane.loadedCargo.gameObject.transform.parent = null;
            crane.loadedCargo.rigidbody.isKinematic = false;
        }
    }

    public void EndRaiseDisc() {
        // Hands control back to the crane. A completed pickup stores currentCargo as the loaded
        // cargo; every other case clears both references.
        isDowning = false;
        isUping = false;
        crane.inMovingDisc = false;
        rigidbody.isKinematic = false;
        if (crane.loadedCargo == null) {
            if (getCargo) {
                crane.loadedCargo = currentCargo;
                getCargo = false;
                if (currentCargo != null) {
                    CraneControl.GetInstance().cargoTargetRotation = currentCargo.transform.rotation.eulerAngles;
                }
            } else {
                crane.loadedCargo = null;
                currentCargo = null;
            }
        } else {
            crane.loadedCargo = null;
            currentCargo = null;
        }
    }

    /// <summary>
    /// Maps each Euler angle from 0..360 to −180..180. For example, 350 → Repeat(530, 360) = 170 →
    /// −10, so small tilts on either side give small magnitudes.
    /// </summary>
    private Vector3 GetEulerAngles() {
        Vector3 resultDir;
        resultDir = transform.localRotation.eulerAngles;
        resultDir.x = (Mathf.Repeat(resultDir.x + 180, 360) - 180);
        resultDir.y = (Mathf.Repeat(resultDir.y + 180, 360) - 180);
        resultDir.z = (Mathf.Repeat(resultDir.z + 180, 360) - 180);
        return resultDir;
    }

    private void OnCollisionEnter(Collision collision) {
        // Same danger check as CraneControl: Danger or Trailer contact reports a hit to the Car
        // singleton.
        if (collision.gameObject.tag.Equals("Danger") || collision.gameObject.tag.Equals("Trailer")) {
            Car.GetInstance().HitDanger();
        }
    }
}
