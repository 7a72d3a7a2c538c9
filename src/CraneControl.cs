/*
 * Drives the crane from a joystick every frame. It turns the body around Y and tilts the arm
 * around X, keeping the tilt inside handerRotationLimit. It slides the three sub-arm nodes in step
 * with that tilt, and it hangs the disc below discHorizontalPoint at a cord length taken from the
 * tilt. While inMovingDisc is set, direct control stops: DiscControl moves the disc, and this
 * class only measures the cord and picks cameras. OpenHanders and CloseHanders run HOTween
 * sequences that set inOpenOrClose, so that Update copies the tweened transforms back into its
 * rotation fields instead of writing them. Start must run before Update, because it caches the
 * starting rotations and the minimum cord length.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 一级机械手（行车）类 用于控制行车运动
/// </summary>
public class CraneControl : MonoBehaviour {

    /// <summary>
    /// Awake overwrites this, so with several cranes GetInstance returns the one that woke last;
    /// DiscControl reaches the crane both through this and through its own crane field.
    /// </summary>
    private static CraneControl instance = null;

    /// <summary>
    /// 用于测试时用  查看一级机械手是否能拿起来四级起重器
    /// </summary>
    /// <returns></returns>
    public static CraneControl GetInstance() {
        return instance;
    }

    /// <summary>
    /// 行车运动加速度音效
    /// </summary>
    public AudioSource moveSound;

    /// <summary>
    /// 编辑器显示一级机械手 身体与起重器
    /// </summary>
    public GameObject body;

    /// <summary>
    /// -1、1 表示身体车运动的左右方向
    /// </summary>
    public float bodyRotationDirection;

    /// <summary>
    /// 身体当前方向向量
    /// </summary>
    public Vector3 bodyCurrentRotation;

    /// <summary>
    /// 身体旋转速度
    /// </summary>
    public float bodyRotationSpeed;

    /// <summary>
    /// 一级机械手臂的一段 并非是三节  即二级机械手与三级机械手一开始是绑定在一起 放下四级起重器的时候才有所区分
    /// </summary>
    public GameObject hander;
    
    /// <summary>
    /// 机械手Y向上限制--两个抓手上限与底部位置 运动的时候当上限超过这个值时 会停止臂的运动
    /// </summary>
    public Vector2 handerRotationLimit;

    /// <summary>
    /// 行车手臂在竖直方向运动的方向
    /// </summary>
    public float handerRotationDirection;

    /// <summary>
    /// 行车手臂在竖直方向的当前方向向量 即当前抓手上顶部位置
    /// </summary>
    public Vector3 handerCurrentRotation;

    /// <summary>
    /// 行车手臂的固定运动速度
    /// </summary>
    public float handerRotationSpeed;

    /// <summary>
    /// 运动的时候用于改变机械手手臂的速度的变量
    /// </summary>
    public float currenHanderRotationSpeed;

    /// <summary>
    /// 二级机械手臂的位置坐标
    /// </summary>
    public Vector3 handerPositioinVector;

    /// <summary>
    /// 二级机械手运动长度最大限制
    /// </summary>
    public float handerMovingLengthLimit;

    /// <summary>
    /// 二级机械手臂的速度根据handerMovingLengthLimit与一级机械手的速度handerRotationSpeed算出
    /// </summary>
    public float handerMovingSpeed;

    /// <summary>
    /// 编辑器显示三级机械手 三个节点为箱子移动的过程
    /// </summary>
    public GameObject movingHander1;
    public GameObject movingHander2;
    public GameObject movingHander3;

    /// <summary>
    /// 编辑器显示一级机械手底部起重器
    /// </summary>
    public GameObject leg;

    /// <summary>
    /// 机械手是否正在变换状态
    /// </summary>
    public bool inOpenOrClose;

    /// <summary>
    /// 编辑器显示机械手底部四级机械手
    /// </summary>
    public DiscControl disc;

    /// <summary>
    /// 编辑器显示二级机械手根部
    /// </summary>
    public GameObject discHorizontalPoint;

    /// <summary>
    /// 四级机械手用于放置时基于水平线的绳长
    /// </summary>
    public float currentCordLenght;

    /// <summary>
    /// 四级机械手用于放置时基于基于水平线的最小绳长
    /// </summary>
    public int cordMinLenght;

    /// <summary>
    /// 四级机械手当前基于水平线的最小绳长
    /// </summary>
    public float currentCordMinLenght;

    /// <summary>
    /// 用于检查是否处于放置过程中  该过程中所有机械手不能操作 用于锁定控制
    /// </summary>
    public bool inMovingDisc;
    
    /// <summary>
    ///  四级机械手当前所装的箱子 （若为空箱子 则为null）
    /// </summary>
    public Cargocontrol loadedCargo;

    /// <summary>
    /// 这个y方向的数值用于控制所装箱子的旋转角度 其他两个方向目前不变
    /// </summary>
    public Vector3 cargoTargetRotation;
    public float cargoTargetRotationY;

    /// <summary>
    /// Length of the downward ray cast from under the disc, or under the load, while the disc is
    /// moving; a hit within this length switches to discCamera.
    /// </summary>
    public float discDistance = 1.5f;
    /// <summary>
    /// Vertical offset for a carried load: Update starts its ray this much lower, and DiscControl
    /// aims the disc this far above a trailer when placing.
    /// </summary>
    public float cargoHeight = 1.5f;

    /// <summary>
    /// 控制所装箱子是否跟随机械手旋转的变量
    /// </summary>
    private bool cordNeedMinLenght = true;
    /// <summary>
    /// When set and a cargo is loaded, Update forces the cargo's world rotation to
    /// cargoTargetRotation each frame, so the load keeps its pickup orientation however the body
    /// turns.
    /// </summary>
    private bool isRotateCargo = true;

    /// <summary>
    /// 编辑器显示机械手相机
    /// </summary>
    public Camera firestCamera;

    /// <summary>
    /// 编辑器显示四级机械手相机
    /// </summary>
    public Camera discCamera;

    /// <summary>
    /// 编辑器显示一级机械手车体相机
    /// </summary>
    public Camera moveCamera;

    /// <summary>
    /// 编辑器显示上帝视角相机
    /// </summary>
    public Camera godCamera;
    /// <summary>
    /// Height in world units above the disc where discCamera is placed while the disc is moving.
    /// </summary>
    public int discCameraHeight = 10;

    /// <summary>
    /// 一级机械手控制摇杆
    /// </summary>
    public MPJoystick craneJoyStick;

    /// <summary>
    /// 编辑器显示两根细小用于支撑机械手底部的架子的控制节点
    /// </summary>
    public GameObject powerSupport0;
    public GameObject powerSupport1;

    /// <summary>
    /// 编辑器显示四级机械手阴影
    /// </summary>
    public Projector discShadow;
    /// <summary>
    /// Scratch vector: Update fills it with the disc's x and z and the projector's own y, so the
    /// shadow follows the disc sideways at a fixed height.
    /// </summary>
    public Vector3 shadowPosition;

    void Awake() {
        instance = this;
    }

    void Start() {
        // Unparenting stops the projector from inheriting the crane's movement and rotation;
        // Update then places it by hand each frame.
        discShadow.gameObject.transform.parent = null;
        // Stays hidden until OpenHanders shows it, and CloseHanders hides it again.
        discShadow.gameObject.SetActive(false);
        shadowPosition = discShadow.gameObject.transform.position;
        // Replaces any joystick set in the editor with the one held by GameMain.
        craneJoyStick = GameMain.GetInstance().craneJoyStick;
        // Gives the disc its back-reference; DiscControl reads loadedCargo, cargoHeight,
        // discHorizontalPoint and currentCordMinLenght through it.
        disc.crane = this;
        loadedCargo = null;
        disc.currentCargo = null;
        bodyCurrentRotation = body.transform.localRotation.eulerAngles;
        handerCurrentRotation = hander.transform.localRotation.eulerAngles;
        inMovingDisc = false;
        // The minimum cord grows with the sine of the arm tilt plus 5 degrees. For example,
        // cordMinLenght 10 at a tilt of 25 gives 10 × sin 30° = 5.
        currentCordMinLenght = cordMinLenght * Mathf.Sin(Mathf.Deg2Rad * (handerCurrentRotation.x + 5));
        currentCordLenght = currentCordMinLenght;
        // Hangs the disc straight below the arm root, at exactly that length.
        disc.transform.position = discHorizontalPoint.transform.position + Vector3.down * currentCordLenght;
        moveSound.mute = !GameData.isOnSound;
        moveSound.volume = 1;
        handerPositioinVector = movingHander1.transform.localPosition;
        // Sub-arm speed is the travel length divided by the time the arm needs to sweep its whole
        // tilt range. For example, limits 10..40 at speed 15 take 2 s, so a length limit of 4
        // gives 2 units per second.
        handerMovingSpeed = handerMovingLengthLimit / ((handerRotationLimit.y - handerRotationLimit.x) / handerRotationSpeed);
    }

    void Update() {
        // A global stop, game over or win, or leaving crane mode, freezes the crane and silences
        // it; nothing below runs.
        if (GameData.isWin||GameData.isStop || GameData.isGameOver || !GameMain.GetInstance().isCraneMode) {
            if (moveSound.isPlaying) {
                moveSound.Stop();
            }
            return;
        }
        // Both directions still hold last frame's values here; tiny leftovers are zeroed so the
        // button check below treats them as idle.
        if (Mathf.Abs(bodyRotationDirection) < 0.001) {
            bodyRotationDirection = 0;
        }
        if (Mathf.Abs(handerRotationDirection) < 0.001) {
            handerRotationDirection = 0;
        }
        shadowPosition = disc.gameObject.transform.position;
        shadowPosition.y = discShadow.gameObject.transform.position.y;
        discShadow.gameObject.transform.position = shadowPosition;
        
        // Mode switching is blocked while either axis moved last frame, or while the disc is being
        // lowered or raised.
        if (Mathf.Abs(bodyRotationDirection) > 0.001 || Mathf.Abs(handerRotationDirection) > 0.001|| inMovingDisc) {//disbale control button
            GameMain.GetInstance().controlModeChangeButton.enabled = false;
        } else {
            GameMain.GetInstance().controlModeChangeButton.enabled = true;
        }
        // The joystick overwrites whatever OnLeftKey and the other key methods set. Key values
        // therefore only affect the button check above and OnLoadButtonClick, between frames.
        bodyRotationDirection = craneJoyStick.position.x;
        handerRotationDirection = craneJoyStick.position.y;

        if (!inMovingDisc) {
            // Recomputed every frame from the current tilt, with the same formula as Start, so the
            // rest length follows the arm.
            currentCordMinLenght = cordMinLenght*Mathf.Sin(Mathf.Deg2Rad * (handerCurrentRotation.x + 5));
            if (currentCordLenght < currentCordMinLenght) {//avoid last bug
                currentCordLenght = currentCordMinLenght;
            }
            // DiscControl captures cargoTargetRotation when the load is picked up and again when
            // the lift ends.
            if (isRotateCargo && loadedCargo!=null) {//所装箱子跟行车运动
                loadedCargo.gameObject.transform.rotation = Quaternion.Euler(cargoTargetRotation);
            }

            // Carrying cargo always blocks mode switching; without cargo, switching is allowed
            // again only when this frame's input is idle.
            if (loadedCargo != null) {
                GameMain.GetInstance().controlModeChangeButton.enabled = false;
            }else if (Mathf.Abs(bodyRotationDirection) < 0.001f && Mathf.Abs(handerRotationDirection) < 0.001f) {
                GameMain.GetInstance().controlModeChangeButton.enabled = true;
            }
            // Outside a fold or unfold tween the fields drive the transforms. During one, the else
            // branch copies the tweened transforms back into the fields, so control resumes from
            // wherever the tween left the crane.
            if (!inOpenOrClose) {
                // Yaw adds speed × input × frame time with no limit, so bodyCurrentRotation.y can
                // grow past 360; CloseHanders wraps it with Mathf.Repeat.
                bodyCurrentRotation.y += bodyRotationSpeed * bodyRotationDirection * Time.deltaTime;
                body.transform.localRotation = Quaternion.Euler(bodyCurrentRotation);
                
                // The tilt step shrinks with the cosine of the angle above the lower limit. At 60°
                // above that limit the step is halved (cos 60° = 0.5).
                currenHanderRotationSpeed = handerRotationSpeed * handerRotationDirection * Time.deltaTime*Mathf.Cos(Mathf.Deg2Rad * (handerCurrentRotation.x - handerRotationLimit.x));
                // A step that would reach or cross either limit is dropped whole and the direction
                // zeroed. The arm stops short of the limit instead of clamping onto it, because
                // both bounds are exclusive.
                if (handerCurrentRotation.x + currenHanderRotationSpeed > handerRotationLimit.x 
                    && handerCurrentRotation.x + currenHanderRotationSpeed < handerRotationLimit.y) {
                    handerCurrentRotation.x += currenHanderRotationSpeed;
                }else {
                    handerRotationDirection = 0;
                }
                hander.transform.localRotation = Quaternion.Euler(handerCurrentRotation);
                // The move sound plays only while at least one axis is active.
                if (Mathf.Abs(handerRotationDirection) > 0.001f || Mathf.Abs(bodyRotationDirection) > 0.001f) {
                    if (!moveSound.isPlaying) {
                        moveSound.Play();
                    }
                }else {
                    if (moveSound.isPlaying) {
                        moveSound.Stop();
                    }
                }
                // Normal control shows only the overhead godCamera, and only while crane mode is
                // on.
                moveCamera.enabled = false;
                godCamera.camera.enabled = GameMain.GetInstance().isCraneMode;
                discCamera.enabled = false;
                firestCamera.enabled = false;
            } else {
                bodyCurrentRotation = body.transform.localRotation.eulerAngles;
                handerCurrentRotation = hander.transform.localRotation.eulerAngles;
                handerPositioinVector = movingHander1.transform.localPosition;
                // During a tween the body-mounted moveCamera is used instead.
                moveCamera.enabled = GameMain.GetInstance().isCraneMode;
                godCamera.camera.enabled = false;
                discCamera.enabled = false;
                firestCamera.enabled = false;
            }
            // Points the two support rods along the line between them, in opposite directions, so
            // they stay aligned as the parts move.
            powerSupport0.transform.forward = -(powerSupport0.transform.position - powerSupport1.transform.position).normalized;
            powerSupport1.transform.forward = (powerSupport0.transform.position - powerSupport1.transform.position).normalized;
            // The sub-arm offset along local z follows the tilt: −sin(tilt − 3.7°) ×
            // handerMovingLengthLimit. At a tilt of 3.7° it is 0; at 33.7° it is −0.5 × the limit.
            handerPositioinVector.z = -Mathf.Sin(Mathf.Deg2Rad * (handerCurrentRotation.x-3.7f)) * handerMovingLengthLimit;
            movingHander1.transform.localPosition = handerPositioinVector;
            // All three nodes share one position.
            movingHander2.transform.localPosition = handerPositioinVector;
            movingHander3.transform.localPosition = handerPositioinVector;
            // With cordNeedMinLenght set, the cord snaps to its minimum every frame, so the disc
            // hangs at the rest length whenever it is not moving.
            if (cordNeedMinLenght) {
                currentCordLenght = currentCordMinLenght;
            }
            disc.transform.position = discHorizontalPoint.transform.position + Vector3.down * currentCordLenght;
        } else {
            // Disc in motion: DiscControl moves the disc, and the crane only keeps the sound
            // running, measures the cord and chooses cameras.
            GameMain.GetInstance().controlModeChangeButton.enabled = false;
            if (!moveSound.isPlaying) {
                moveSound.Play();
            }
            discCamera.gameObject.transform.position = disc.gameObject.transform.position + discCameraHeight * Vector3.up;
            // The measured distance becomes the cord length, so when the move ends, the clamp
            // above applies from the disc's real position.
            currentCordLenght = Vector3.Distance(disc.gameObject.transform.position, discHorizontalPoint.transform.position);
            godCamera.enabled = false;
            RaycastHit hit;
            float currentCargoHeight = 0;
            // With a load hanging below, the ray starts cargoHeight lower, so the distance is
            // measured from under the cargo.
            if (loadedCargo != null) {
                currentCargoHeight = cargoHeight;
            }
            // Near a surface, within discDistance, the view switches to the overhead disc camera;
            // otherwise the first camera takes over.
            if (Physics.Raycast(disc.gameObject.transform.position+Vector3.down * currentCargoHeight, Vector3.down,out hit,discDistance)) {
                discCamera.enabled = true;
                firestCamera.enabled = false;

            }else {
                discCamera.enabled = false;
                firestCamera.enabled = true;
            }
        }
        // Runs in both branches, so the first camera keeps aiming at the disc even while it is
        // disabled.
        firestCamera.transform.LookAt(disc.gameObject.transform);
    }

    /// <summary>
    /// 关闭所有相机
    /// </summary>
    private void CloseAllCamera() {
        firestCamera.enabled = false;
        discCamera.enabled = false;
        godCamera.enabled = false;
    }

    /// <summary>
    /// 控制函数
    /// </summary>
    /// <param name="keyDown"></param>
    public void OnLeftKey(bool keyDown) {
        // Presses are ignored while the disc is moving. A release clears the direction only if it
        // still holds this key's value, so releasing one key does not cancel the opposite key
        // pressed after it.
        if (keyDown) {
            if (!inMovingDisc) {
                bodyRotationDirection = -1;
            }
        } else {
            if (bodyRotationDirection == -1) {
                bodyRotationDirection = 0;
            }
        }
    }

    public void OnRightKey(bool keyDown) {
        // Same pattern as OnLeftKey, with +1.
        if (keyDown) {
            if (!inMovingDisc) {
                bodyRotationDirection = 1;
            }
        } else {
            if (bodyRotationDirection == 1) {
                bodyRotationDirection = 0;
            }
        }
    }

    public void OnRaiseKey(bool keyDown) {
        // Same pattern on the tilt axis: +1 raises.
        if (keyDown) {
            if (!inMovingDisc) {
                handerRotationDirection = 1;
            }
        } else {
            if (handerRotationDirection == 1) {
                handerRotationDirection = 0;
            }
        }
    }

    public void OnDeclineKey(bool keyDown) {
        // Same pattern on the tilt axis: −1 lowers.
        if (keyDown) {
            if (!inMovingDisc) {
                handerRotationDirection = -1;
            }
        } else {
            if (handerRotationDirection == -1) {
                handerRotationDirection = 0;
            }
        }
    }

    public void OnLoadButtonClick() {
        if (inMovingDisc) {
            return;
        }
        // Lowering starts only when both axes are idle; otherwise the click does nothing.
        // inMovingDisc then locks the crane until DiscControl.EndRaiseDisc clears it.
        if (Mathf.Abs(bodyRotationDirection) < 0.001 && Mathf.Abs(handerRotationDirection) < 0.001) {
            bodyRotationDirection = 0;
            handerRotationDirection = 0;
            disc.BeginDownDisc();
            inMovingDisc = true;
        }
    }

    public void ChangeControl(bool isCraneMode) {
        // Entering crane mode unfolds the crane, and leaving it folds it. CloseHanders sets
        // isCraneMode back to true so that Update keeps syncing during the fold; EndAction2
        // finally clears it.
        if (isCraneMode) {
            firestCamera.enabled = false;
            discCamera.enabled = false;
            godCamera.enabled = true;
            OpenHanders();
        }else {
            firestCamera.enabled = false;
            discCamera.enabled = false;
            
            CloseHanders();
        }
    }

    public void OpenHanders() {
        GameMain.GetInstance().controlModeChangeButton.gameObject.SetActive(false);
        discShadow.gameObject.SetActive(true);

        // Stop then Play restarts the sound from its beginning.
        moveSound.Stop();
        moveSound.Play();
        GameMain.GetInstance().ChangeControlView();
        HOTween.Kill(hander);
        HOTween.Kill(leg);
        float t1 = 2;
        inOpenOrClose = true;
        // The leg lowers over t1 = 2 s. After that delay the arm tilts over 3 s to one degree
        // above its lower limit, and EndAction then unlocks control.
        HOTween.To(leg.transform, t1, new TweenParms().Prop("localPosition", Vector3.up * -0.41f)
                                            .Ease(EaseType.Linear));
        HOTween.To(hander.transform, 3, new TweenParms().Prop("localRotation", new Vector3(handerRotationLimit.x+1, 90, 0))
                                                        .Delay(t1)
                                                        .OnComplete(EndAction)
                                                        .Ease(EaseType.Linear));
    }

    public void CloseHanders() {
        GameMain.GetInstance().controlModeChangeButton.gameObject.SetActive(false);
        discShadow.gameObject.SetActive(false);
        moveSound.Stop();
        moveSound.Play();
        GameMain.GetInstance().isCraneMode = true;
        HOTween.Kill(body);
        HOTween.Kill(hander);
        HOTween.Kill(leg);
        // t1 is the shortest angle back to yaw 0, divided by the yaw speed. For example, yaw 270 →
        // Repeat 270 → 180 − |180 − 270| = 90°, which at speed 30 takes 3 s. The result is raised
        // to at least 1 s.
        float t1 = (180 - Mathf.Abs(180 - Mathf.Repeat(bodyCurrentRotation.y, 360))) / bodyRotationSpeed;//0-360
        if (t1 < 1) {
            t1 = 1;
        }
        inOpenOrClose = true;
        HOTween.To(body.transform, t1, new TweenParms().Prop("localRotation", Vector3.zero)
                                                       .Ease(EaseType.Linear));
        // t2 is the time to tilt from the current angle down to the folded 3.71°, at the arm's
        // fixed speed.
        float t2 = (handerCurrentRotation.x - 3.71f) / handerRotationSpeed;
        // If the arm takes longer, it starts after 1 s. Otherwise it is delayed so that it ends 1
        // s after the body stops. Either way the leg retracts for 2 s once the later of the two
        // finishes, then EndAction2 completes the fold.
        if (t1 < t2) {
            HOTween.To(hander.transform, t2, new TweenParms().Prop("localRotation", new Vector3(3.710001f, 90, 0))
                                            .Delay(1)
                                           .Ease(EaseType.Linear));
            HOTween.To(leg.transform, 2, new TweenParms().Prop("localPosition", Vector3.zero)
                                                .Delay(1+t2)
                                                .OnComplete(EndAction2)
                                                .Ease(EaseType.Linear));
        }else {
            HOTween.To(hander.transform, t2, new TweenParms().Prop("localRotation", new Vector3(3.710001f, 90, 0))
                                                             .Delay(t1-t2+1)
                                                             .Ease(EaseType.Linear));
            HOTween.To(leg.transform, 2, new TweenParms().Prop("localPosition", Vector3.zero)
                                                .Delay(1+t1)
                                                .OnComplete(EndAction2)
                                                .Ease(EaseType.Linear));
        }
    }
    public void EndAction() {
        // Unfold finished: Update regains control, and physics may move the disc.
        inOpenOrClose = false;
        moveSound.Stop();
        GameMain.GetInstance().controlModeChangeButton.gameObject.SetActive(true);
        disc.rigidbody.isKinematic = false;
    }
    public void EndAction2() {
        // Fold finished: the disc becomes kinematic, GameMain leaves crane mode and switches view,
        // and this crane's cameras are turned off.
        disc.rigidbody.isKinematic = true;
        GameMain.GetInstance().controlModeChangeButton.gameObject.SetActive(true);
        inOpenOrClose = false;
        moveSound.Stop();
        GameMain.GetInstance().isCraneMode = false;
        GameMain.GetInstance().ChangeControlView();
        firestCamera.enabled = false;
        discCamera.enabled = false;
        godCamera.enabled = false;
    }

    private void OnCollisionEnter(Collision collision) {
        // Touching anything tagged Danger or Trailer reports a hit to the Car singleton.
        if (collision.gameObject.tag.Equals("Danger")|| collision.gameObject.tag.Equals("Trailer")) {
            Car.GetInstance().HitDanger();
        }
    }
}
