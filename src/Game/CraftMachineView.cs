/*
 * Plays a four-stage craft animation, driven from Update by stageAnimation. First the drawing
 * slides down. Then the pistons spin and close in. Then the crafted subject prefab appears and the
 * lids turn open while the pistons return and the craft point rises. Last, the menu controller's
 * count animation is started. SetInfo stores the subject and block type, starts the spark effects
 * and resets everything through StopAnimation. StartCraftAnimation also resets, then sets stage 1.
 * Awake must run first, because both rely on the start transforms it caches. The flags
 * isSubjectCraft, isPlay and isOpen make the stage-3 actions happen once for each run.
 */
using UnityEngine;
using Common;
using SpriteGlow;
using DG.Tweening;

namespace Game {
    public class CraftMachineView : mvc.View {
        public Transform porshenLeft;
        public Transform porshenRight;
        public Transform krishkaRight;
        public Transform krishkaLeft;
        public Transform craftPoint;
        public Transform craftPointSubjectPlace;
        public Transform craftPointEnd;
        public Transform endDrawing;
        public GameObject[] sparkEffects;
        public AudioClip startAudioClip;
        public AudioClip craftAudioClip;
        public GameObject effectObj;

        private Transform drawing;

        #region GameObject Refs
        public DrawingItemView craftDrawItem;
        public CraftButtonView craftButton;
        
        #endregion

        #region Private Fields
        /// <summary>
        /// Distance in x kept between the left piston and the craft point; stages 2 and 3 both use
        /// it.
        /// </summary>
        private float porshenOffset = 1.6f;
        private Vector3 startCraftPointPosition = Vector3.zero;
        private Vector3 startLeftPorshenPosition = Vector3.zero;
        private Vector3 startRightPorshenPosition = Vector3.zero;
        private Vector3 startDrawingPosition = Vector3.zero;
        private Quaternion startkrishkaRightRotation = Quaternion.identity;
        private Quaternion startkrishkaLeftRotation = Quaternion.identity;
        #endregion

        private bool isAnime;
        private bool isPlay;
        private bool isOpen;
        private bool isSubjectCraft;
        /// <summary>
        /// 0 means idle; 1 to 4 are the stages handled in Update, and 4 ends the run.
        /// </summary>
        private int stageAnimation;
        private float drawingSpeed = 0.05f;
        /// <summary>
        /// Drawing speed scaled by screen width, set in SetInfo: a width of 1080 gives 1080 × 0.05
        /// = 54 units per second.
        /// </summary>
        private float actualSpeed;
        private Subject craftItem;
        public BlockType blockType;

        #region Life Cycle 
        /// <summary>
        /// Caches the start transforms that StopAnimation restores, so it has to run before SetInfo
        /// or StartCraftAnimation.
        /// </summary>
        private void Awake() {
            drawing = craftDrawItem.gameObject.transform;
            startCraftPointPosition = craftPoint.position;
            startLeftPorshenPosition = porshenLeft.position;
            startRightPorshenPosition = porshenRight.position;
            startDrawingPosition = drawing.position;
            startkrishkaRightRotation = krishkaRight.rotation;
            startkrishkaLeftRotation = krishkaLeft.rotation;
        }

        private void Start () {
            
        }
        #endregion
        #region Public Methods
        public void SetInfo(Subject subject, CraftType type, BlockType inBlockType) {
            craftItem = subject;
            blockType = inBlockType;

            // Block types other than the two side blocks all share the default tilt.
            switch (blockType) {
                case BlockType.SideBlockLeft:
                    craftPointSubjectPlace.rotation = Quaternion.Euler(-25, 110, -36);
                    break;
                case BlockType.SideBlockRight:
                    craftPointSubjectPlace.rotation = Quaternion.Euler(0, 125, -15);
                    break;
                default:
                    craftPointSubjectPlace.rotation = Quaternion.Euler(-35, 0, 0);
                    break;
            }

            actualSpeed = Screen.width * drawingSpeed;
            craftDrawItem.SetSubjectInfo(craftItem, type);
            // Each spark effect object must carry an EmitPlayAudio component for StartEmit to be
            // reached.
            if (sparkEffects != null && sparkEffects.Length > 0) {
                foreach (var effect in sparkEffects) {
                    effect.GetComponent<EmitPlayAudio>().StartEmit();
                }
            }
            
            craftButton.SetInfo();
        
            // The reset also removes any subject left under the subject place by an earlier run.
            StopAnimation();
        }

        private void Update() {
            if (isAnime) {
                switch (stageAnimation) {
                    case 1:
                        // Stage 1 moves the drawing toward endDrawing and moves on once its y is
                        // at or below that point.
                        drawing.position = Vector3.MoveTowards(drawing.position, endDrawing.position, Time.deltaTime * actualSpeed);
                        if (drawing.position.y <= endDrawing.position.y) {
                            stageAnimation = 2;
                        }
                        break;

                    case 2:
                        //Для красоты
                        porshenLeft.Rotate(Vector3.forward * Time.deltaTime * 1000);
                        porshenRight.Rotate(Vector3.forward * Time.deltaTime * 1000);

                        // Both pistons head for the craft point at 5 units per second, but only
                        // the left piston's x decides when the stage ends.
                        porshenLeft.position = Vector3.MoveTowards(porshenLeft.position, craftPoint.position, Time.deltaTime * 5f);
                        porshenRight.position = Vector3.MoveTowards(porshenRight.position, craftPoint.position, Time.deltaTime * 5f);

                        // The stage switches once the left piston's x minus 1.6 is at or below the
                        // craft point's x. With the craft point at x 0, that happens as soon as
                        // the piston reaches x 1.6.
                        if (porshenLeft.position.x - porshenOffset <= craftPoint.position.x) {
                            stageAnimation = 3;
                        }
                        break;

                    case 3:
                        // Runs on the first stage-3 frame only: it plays the craft sound, spawns
                        // the subject as a child of the subject place and shows the craft point.
                        if (!isSubjectCraft) {
                            isSubjectCraft = true;
                            GameManeger.Instance.mainApp.audioManager.PlaySound2D(craftAudioClip);
                            Instantiate(GameManeger.Instance.GetAppPrefab(craftItem.prefab), craftPointSubjectPlace);
                            craftPoint.gameObject.SetActive(true);
                        }

                        if (!isPlay) {
                            isPlay = true;
                            effectObj.GetComponent<ParticleSystem>().Play();
                        }

                        // RotateTo sets isOpen as soon as either lid is within 0.01 of its target;
                        // from then on neither lid is rotated.
                        if (!isOpen) {
                            RotateTo(krishkaRight, new Vector3(0, 270, 180));
                            RotateTo(krishkaLeft, new Vector3(0, 270, 0));
                        }

                        // The pistons keep moving back while the left piston's x plus 1.6 is still
                        // at or above its starting x.
                        if (porshenLeft.position.x + porshenOffset >= startLeftPorshenPosition.x) {
                            porshenLeft.position = Vector3.MoveTowards(porshenLeft.position, startLeftPorshenPosition, Time.deltaTime * 5f);
                            porshenRight.position = Vector3.MoveTowards(porshenRight.position, startRightPorshenPosition, Time.deltaTime * 5f);
                        }

                        // The craft point rises toward craftPointEnd at 5 units per second;
                        // reaching its y ends stage 3.
                        craftPoint.position = Vector3.MoveTowards(craftPoint.position, craftPointEnd.position, Time.deltaTime * 5f);
                        if (craftPoint.position.y >= craftPointEnd.position.y) {
                            stageAnimation = 4;
                        }
                        break;
                        
                    case 4:
                        // Clearing isAnime makes this stage run only once. The drawing is put
                        // back, but the pistons, lids and spawned subject stay as they are until
                        // the next reset.
                        isAnime = false;
                        drawing.position = startDrawingPosition;
                        GameManeger.Instance.mainApp.menuController.StartCraftCountAnim();
                        break;
                }
            }
        }

        public void StartCraftAnimation() {
            // The reset comes first, so a restart always begins from the cached start transforms.
            StopAnimation();
            GameManeger.Instance.mainApp.audioManager.PlaySound2D(startAudioClip);
            stageAnimation = 1;
            isAnime = true;
        }

        /// <summary>
        /// Puts every flag, particle effect and transform back to its Awake state, hides the craft
        /// point and passes the subject place to Help.ClearChildObjects.
        /// </summary>
        private void StopAnimation() {
            isAnime = false;
            stageAnimation = 0;
            isOpen = false;
            isSubjectCraft = false;
            isPlay = false;
            effectObj.GetComponent<ParticleSystem>().Stop();
            craftPoint.gameObject.SetActive(false);
            Singleton<Help>.Instance.ClearChildObjects(craftPointSubjectPlace);
            craftPoint.position = startCraftPointPosition;
            porshenLeft.position = startLeftPorshenPosition;
            porshenRight.position = startRightPorshenPosition;
            drawing.position = startDrawingPosition;
            krishkaRight.rotation = startkrishkaRightRotation;
            krishkaLeft.rotation = startkrishkaLeftRotation;
        }

        /// <summary>
        /// Each call moves the Euler angles a Time.deltaTime fraction of the remaining gap: at 60
        /// fps about 1.7%. Because of this the angles close in gradually, and the 0.01 threshold is
        /// what marks the lid as open.
        /// </summary>
        private void RotateTo(Transform tr, Vector3 to) {
            if (Vector3.Distance(tr.eulerAngles, to) > 0.01f) {
                 tr.eulerAngles = Vector3.Lerp(tr.rotation.eulerAngles, to, Time.deltaTime);
             } else {
                 isOpen = true;
            }
        }
    #endregion
    }
}
