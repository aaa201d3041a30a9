/*
 * Turns a configured string into a row of letter prefabs and runs the tracing loop one letter at a
 * time. Gameplay splits resultInput into tokens, InitLetterPrefab instantiates the matching
 * prefabs or spacers, and each letter is then centred and its node groups traced from the highest
 * child index down to child 1. A group whose name lacks "(nonstop)" starts a chain: its nodes and
 * those of the following "(nonstop)" groups form one Bezier path for the arrows, the stars and the
 * guiding hand. Progress is kept as currentPointerPosition plus sumPreNodeNonStop over
 * sumNodeNonStop, and the arrow and star scripts read it every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PathCreation;
using UnityEngine;
using UnityEngine.UI;

namespace NewTracingGame
{
    public class GameManager : MonoBehaviour
    {
        [SerializeField] private GameType gameType;
        [SerializeField] private string resultInput;
        [SerializeField] private float delayBeforeGameplay;

        [SerializeField] private List<Letter> letterResourse;

        [SerializeField] private bool useGeneralInkColor;
        [SerializeField] private Color generalInkColor;

        [SerializeField] private GameObject starPrefab;
        [SerializeField] private Sprite starImage;

        [SerializeField] private GameObject arrowPrefab;

        [SerializeField] private GameObject letterContainer;
        [SerializeField] private GameObject starContainer;
        [SerializeField] private GameObject arrowContainer;
        [SerializeField] private GameObject garbage;
        [SerializeField] private GameObject penImage;
        [SerializeField] private GameObject guildingHand;
        
        [SerializeField] private GameObject sendAnswerCorrect;

        /// <summary>
        /// Duration of each DOPath tween that carries the pointer toward the touched node.
        /// </summary>
        [SerializeField] private float moveTimePointer = 0.3f;
        [SerializeField] private float spaceLength;
        [SerializeField] private float beginLetterPositionY;
        /// <summary>
        /// Radius around the touch point, in world units, within which a node collider counts as
        /// touched.
        /// </summary>
        [SerializeField] private float maxMouseToNodeDistance = 0.5f;
        [SerializeField] private float letterScaleTarget = 1.2f;
        /// <summary>
        /// Upper bound on arrow spacing. The real spacing, arrowSpace_, is the path length divided
        /// by the smallest count of at least 2 that keeps it at or below this value.
        /// </summary>
        [SerializeField] private float arrowSpace = 1f;
        [SerializeField] private float arrowSpeed = 1f;
        public float GetArrowSpeed() => arrowSpeed;
        public float GetArrowSpace() => arrowSpace_;

        /// <summary>
        /// A touched node is accepted only if it is fewer than this many nodes ahead of the
        /// pointer, so jumping straight to the end of a stroke is ignored. Backward moves always
        /// pass this check.
        /// </summary>
        [SerializeField] private int maxSquareMovePerFrame = 15;

        [SerializeField] private PathCreator pathCreator;

        [SerializeField] private AudioSource touchAudioSource;
        [SerializeField] private AudioClip endLetterSound;
        private AudioSource audioSource;

        private GameObject nodeGroup;
        private GameObject pointer;
        private GameObject letter;
        private GameObject space;

        /// <summary>
        /// currentNode is the node the pointer is tweening toward, and currentPointerPosition is
        /// the furthest node it has actually reached. Both are child indices within nodeGroup and
        /// are set to 0 when a group starts.
        /// </summary>
        private int currentNode = -1;
        private int currentPointerPosition = -1;
        /// <summary>
        /// Chain-wide progress: the index in the current group plus the node counts of chain groups
        /// already finished. StarTracingGame indices use the same scale.
        /// </summary>
        public int GetCurrentPointerPosition() => currentPointerPosition + sumPreNodeNonStop;

        /// <summary>
        /// sumNodeNonStop is the total node count of the current chain, and sumPreNodeNonStop is
        /// the count in chain groups already traced. Both reset to 0 when a chain ends.
        /// </summary>
        private int sumNodeNonStop;
        private int sumPreNodeNonStop;

        private List<Vector3> pathWay;
        /// <summary>
        /// Distance between the first two nodes of the current group; SetPointerPosition uses it as
        /// its search radius.
        /// </summary>
        private float distanceBetweenNode;

        private float arrowSpace_;
        private float beginLetterContainerScale;

        private bool allowDraw;
        /// <summary>
        /// Set by Update on a press while drawing is allowed and cleared after every group, so each
        /// chain-starting group needs a new press; nonstop groups skip this check.
        /// </summary>
        private bool isClickMouseButtonDownAfterAllowDraw;
        private bool allowPlayTouchSound;

        List<Transform> listTransformInNodeGroup;
        List<string> resultInputList;
        private List<Letter> letterList;

        void Start()
        {
            // Placeholder so Update can read a pointer position before the first node group
            // assigns the real pointer.
            pointer = new GameObject();
            listTransformInNodeGroup = new List<Transform>();
            resultInputList = new List<string>();
            letterList = new List<Letter>();
            
            audioSource = GetComponent<AudioSource>();
            
            pathWay = new List<Vector3>();
            
            // Counter-scales the path object by the canvas scale so path lengths and arrow spacing
            // are measured in world units; both axes are divided by the same scale.
            float parentCanvasScale = GetParentCanvas().GetComponent<RectTransform>().transform.localScale.x;
            pathCreator.GetComponent<RectTransform>().transform.localScale = new Vector3(1f / parentCanvasScale, 1f / parentCanvasScale, 1f);

            // Spacer template: an empty RectTransform spaceLength wide that the horizontal layout
            // places between letters.
            space = new GameObject();
            space.AddComponent<RectTransform>();
            space.GetComponent<RectTransform>().sizeDelta = new Vector2(spaceLength, 1f);

            if (starImage != null)
            {
                // Edits the star prefab itself, so every star instantiated later gets this sprite
                // at native size.
                starPrefab.GetComponentInChildren<Image>().sprite = starImage;
                starPrefab.GetComponentInChildren<Image>().SetNativeSize();
            }

            StartCoroutine(Gameplay());
        }

        /// <summary>
        /// Climbs the parents until one's name ends with "Canvas". The search starts at the parent,
        /// so this object is never matched, and an ancestor with such a name must exist.
        /// </summary>
        GameObject GetParentCanvas()
        {
            Transform temp = transform;
            do
            {
                temp = temp.parent;
            } while (!temp.name.EndsWith("Canvas"));

            return temp.gameObject;
        }
        
        /// <summary>
        /// A single-space token adds an empty spacer named "Space", which tracing skips. Any other
        /// token instantiates every Letter in letterResourse with exactly that name, so an
        /// unmatched token adds nothing and duplicate names add several copies. Sprites and colours
        /// are written onto the prefab before it is instantiated, so the copy carries them.
        /// </summary>
        public void InitLetterPrefab()
        {
            foreach (string str in resultInputList)
            {
                if (str == " ")
                {
                    Instantiate(space, letterContainer.transform).name = "Space";
                    continue;
                }
                
                foreach (Letter letter in letterResourse)
                {
                    if (letter.name == str)
                    {
                        letterList.Add(letter);
                        
                        // With a result image, the pointer is tinted with the letter's own
                        // inkColor and useGeneralInkColor is ignored. Without one, every part gets
                        // the chosen colour.
                        if (letter.resultImage != null)
                        {
                            // Walks the node groups, children 1 and up; child 0 is the finished
                            // letter image. Each group's child 0 gets the result sprite, and the
                            // first child of its last child (the pointer) gets inkColor.
                            for (int i = letter.prefab.transform.childCount - 1; i > 0; i--)
                            {
                                letter.prefab.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite = letter.resultImage;

                                letter.prefab.transform.GetChild(i).GetChild(letter.prefab.transform.GetChild(i).childCount - 1).GetChild(0)
                                    .GetComponent<Image>().color = letter.inkColor;

                            }

                            letter.prefab.transform.GetChild(0).GetComponent<Image>().sprite = letter.resultImage;
                        }
                        else
                        {
                            Color tempColor = new Color();

                            if (useGeneralInkColor)
                            {
                                tempColor = generalInkColor;
                            }
                            else
                            {
                                tempColor = letter.inkColor;
                            }

                            for (int i = letter.prefab.transform.childCount - 1; i > 0; i--)
                            {
                                letter.prefab.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = tempColor;

                                letter.prefab.transform.GetChild(i).GetChild(letter.prefab.transform.GetChild(i).childCount - 1).GetChild(0)
                                    .GetComponent<Image>().color = tempColor;
                            }

                            letter.prefab.transform.GetChild(0).GetComponent<Image>().color = tempColor;
                        }

                        Instantiate(letter.prefab, letterContainer.transform);
                    }
                }
            }
        }

        IEnumerator Gameplay()
        {
            switch (gameType)
            {
                // One token per character, so "A B" yields "A", " " and "B". Shapes are split on
                // commas without trimming, so names must match exactly.
                case GameType.LetterOrNumber:
                    char[] inputArray = resultInput.ToCharArray();

                    foreach (char c in inputArray)
                    {
                        resultInputList.Add(c.ToString());
                    }

                    break;

                case GameType.Shape:
                    string[] inputArray2 = resultInput.Split(',');

                    foreach (string c in inputArray2)
                    {
                        resultInputList.Add(c);
                    }

                    break;
            }
            
            InitLetterPrefab();

            // Waits one frame so the HorizontalLayoutGroup places the letters, then turns it off
            // so the manual moves below are not overridden.
            yield return new WaitForEndOfFrame();
            
            letterContainer.GetComponent<HorizontalLayoutGroup>().enabled = false;
            for (int i = 0; i < letterContainer.transform.childCount; i++)
            {
                letterContainer.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(letterContainer.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, beginLetterPositionY);
            }
            letterContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            beginLetterContainerScale = letterContainer.transform.localScale.x;

            yield return new WaitForSeconds(delayBeforeGameplay);

            letterContainer.transform.DOScale(1f, 1f);
            // Divides the first letter's world position by the starting scale to allow for the
            // scale tween to 1 running at the same time.
            letterContainer.transform.DOMove(
                new Vector3(-letterContainer.transform.GetChild(0).position.x / beginLetterContainerScale, -letterContainer.transform.GetChild(0).position.y / beginLetterContainerScale), 1f);
            yield return new WaitForSeconds(1f);

            for (int letterIndex = 0; letterIndex < letterContainer.transform.childCount; letterIndex++)
            {
                letter = letterContainer.transform.GetChild(letterIndex).gameObject;

                if (letter.name == "Space") continue;

                if (letterIndex != 0)
                {
                    // Moving the container by minus this letter's world position brings the letter
                    // to the world origin; the first letter was already placed above.
                    letterContainer.transform.DOMove(
                        letterContainer.transform.position - letter.transform.position, 1f);
                    yield return new WaitForSeconds(1f);
                }

                // Node groups are traced from the last child down to child 1; child 0 is the
                // finished image shown once the letter is done.
                for (int nodeGroupId = letter.transform.childCount - 1; nodeGroupId >= 1; nodeGroupId--)
                {
                    nodeGroup = letter.transform.GetChild(nodeGroupId).gameObject;
                    nodeGroup.SetActive(true);

                    if (!nodeGroup.name.EndsWith("(nonstop)"))
                    {
                        listTransformInNodeGroup.Clear();

                        int tempsumPreNodeNonStop = 0;

                        // Walks back through lower sibling indices, which are traced later, and
                        // stops at the first group after the current one that is not nonstop.
                        // Example: chained groups of 5 and 3 nodes give sumNodeNonStop 8, and a
                        // star at node 2 of the second group gets index 2 + 5 = 7.
                        for (int i = 0; i < 1000; i++)
                        {
                            GameObject nodeGroup_ = letter.transform.GetChild(nodeGroup.transform.GetSiblingIndex() - i)
                                .gameObject;

                            if (i > 0 && !nodeGroup_.name.EndsWith("(nonstop)"))
                                break;

                            // Children 1 to childCount-2 are nodes; child 0 and the last child
                            // (the pointer) are excluded, hence the minus 2.
                            sumNodeNonStop += nodeGroup_.transform.childCount - 2;

                            if (i > 0)
                            {
                                tempsumPreNodeNonStop +=
                                    letter.transform.GetChild(nodeGroup_.transform.GetSiblingIndex() + 1).childCount -
                                    2;
                            }

                            for (int j = 1; j < nodeGroup_.transform.childCount - 1; j++)
                            {
                                listTransformInNodeGroup.Add(nodeGroup_.transform.GetChild(j));

                                GameObject node = nodeGroup_.transform.GetChild(j).gameObject;
                                if (node.name.EndsWith("*"))
                                {
                                    GameObject star = Instantiate(starPrefab, node.transform.position,
                                        Quaternion.identity, starContainer.transform);
                                    star.GetComponent<StarTracingGame>().SetIndex(j + tempsumPreNodeNonStop);
                                }
                            }
                        }

                        // One open Bezier path in the XY plane runs through every node of the
                        // chain in tracing order.
                        pathCreator.bezierPath = new BezierPath(listTransformInNodeGroup, false, PathSpace.xy);

                        int arrowNumber = 0;

                        // Picks the smallest count i, from 2 upward, for which length/i is at most
                        // arrowSpace. Example: length 10.5 with arrowSpace 1 gives 11 arrows about
                        // 0.955 apart; length 1.5 gives 2 arrows 0.75 apart.
                        for (int i = 2; i < 1000; i++)
                        {
                            arrowSpace_ = pathCreator.path.length / i;

                            if (arrowSpace_ <= arrowSpace)
                            {
                                arrowNumber = i;
                                break;
                            }
                        }

                        print("Space: " + arrowSpace_);
                        print("Arrow Count: " + arrowNumber);

                        for (int i = 0; i < arrowNumber; i++)
                        {
                            // Each arrow uses its sibling index and arrowSpace_ in its own Start,
                            // so the arrows begin evenly spread along the path.
                            Instantiate(arrowPrefab, arrowContainer.transform);
                        }

                        guildingHand.GetComponent<PathFollowerGuildingHand>().StartGuilding();
                    }
                    else
                    {
                        // Entering a nonstop group adds the node count of the group just finished
                        // (the next sibling up) to the chain offset. It shows the pointer graphic
                        // at once, because no new press is required.
                        sumPreNodeNonStop +=
                            letter.transform.GetChild(nodeGroup.transform.GetSiblingIndex() + 1).childCount - 2;
                        nodeGroup.transform.GetChild(nodeGroup.transform.childCount - 1).GetChild(0).gameObject
                            .SetActive(true);
                    }

                    pointer = nodeGroup.transform.GetChild(nodeGroup.transform.childCount - 1).gameObject;

                    // The gap between nodes 1 and 2 is taken as the typical node spacing for the
                    // whole group.
                    distanceBetweenNode =
                        Vector2.Distance(nodeGroup.transform.GetChild(1).position, nodeGroup.transform.GetChild(2).position);

                    currentNode = currentPointerPosition = 0;

                    allowDraw = true;

                    yield return new WaitForEndOfFrame();

                    penImage.gameObject.SetActive(true);

                    // Each frame, the reached position catches up with the tweened pointer, then,
                    // while input is active, a touched node becomes the new target. The loop ends
                    // when the pointer reaches the last node, index childCount-2.
                    do
                    {
                        yield return new WaitForEndOfFrame();

                        // Only searches while a tween is still carrying the pointer toward
                        // currentNode.
                        if (currentPointerPosition < currentNode)
                        {
                            SetPointerPosition();
                        }

                        if (currentNode < nodeGroup.transform.childCount - 2)
                        {
                            if (isClickMouseButtonDownAfterAllowDraw || nodeGroup.name.EndsWith("(nonstop)"))
                            {
                                if (Input.GetMouseButton(0))
                                {
                                    int nextNodeIndex = FindNearestNode();

                                    if (nextNodeIndex != -1)
                                    {
                                        if (nextNodeIndex - currentPointerPosition < maxSquareMovePerFrame)
                                        {
                                            if (allowPlayTouchSound)
                                            {
                                                touchAudioSource.Play();
                                            }

                                            // Cleared after the first accepted move, so the touch
                                            // sound starts once per press.
                                            allowPlayTouchSound = false;

                                            currentNode = nextNodeIndex;

                                            // The path starts at the pointer's position and passes
                                            // each node from the one after the reached node up to
                                            // the target, so the pointer follows the stroke
                                            // instead of cutting across it.
                                            pathWay.Clear();
                                            pathWay.Add(pointer.transform.position);
                                            for (int i = currentPointerPosition + 1; i <= currentNode; i++)
                                            {
                                                pathWay.Add(nodeGroup.transform.GetChild(i).position);
                                            }

                                            // Kills any running tween so the new path starts from
                                            // where the pointer is now.
                                            pointer.transform.DOKill(false);
                                            pointer.transform.DOPath(pathWay.ToArray(), moveTimePointer, PathType.CatmullRom, PathMode.Full3D);
                                            pointer.transform.DORotateQuaternion(nodeGroup.transform.GetChild(currentNode).rotation, moveTimePointer);
                                        }
                                    }
                                }
                                else
                                {
                                    // Releasing the button stops the touch sound; it restarts only
                                    // after a new press sets allowPlayTouchSound again.
                                    touchAudioSource.Stop();
                                }
                            }
                        }
                    } while (currentPointerPosition != nodeGroup.transform.childCount - 2);

                    allowDraw = isClickMouseButtonDownAfterAllowDraw = false;

                    pointer.SetActive(false);
                    
                    // If the group traced next is not nonstop, the chain is over: the sums reset
                    // and all arrows move to the garbage object.
                    if(!letter.transform.GetChild(nodeGroup.transform.GetSiblingIndex() - 1).name.EndsWith("(nonstop)"))
                    {
                        touchAudioSource.Stop();

                        sumNodeNonStop = 0;
                        sumPreNodeNonStop = 0;
                        
                        int arrowChildCount = arrowContainer.transform.childCount;
                        for (int i = 0; i < arrowChildCount; i++)
                        {
                            // Always takes child 0 because reparenting removes it and shifts the
                            // rest down; deactivating stops the arrow's Update.
                            GameObject arrow = arrowContainer.transform.GetChild(0).gameObject;
                            arrow.transform.SetParent(garbage.transform);
                            arrow.SetActive(false);
                        }
                    }

                    yield return new WaitForEndOfFrame();

                }

                // Letter finished: the pen and node groups are hidden and the completed image in
                // child 0 is shown. The mask stops drawing its graphic, and the letter's scale
                // pulses up by letterScaleTarget and back.
                audioSource.PlayOneShot(endLetterSound);
                
                penImage.gameObject.SetActive(false);

                for (int nodeGroupId = 1; nodeGroupId < letter.transform.childCount; nodeGroupId++)
                {
                    letter.transform.GetChild(nodeGroupId).gameObject.SetActive(false);
                }

                letter.transform.GetChild(0).gameObject.SetActive(true);
                letter.GetComponent<Mask>().showMaskGraphic = false;

                float letterScale = letter.transform.localScale.x;
                letter.transform.DOScale(letterScale * letterScaleTarget, .3f);
                yield return new WaitForSeconds(0.5f);
                letter.transform.DOScale(letterScale, .3f);
                yield return new WaitForSeconds(0.5f);
            }
            
            // Runs after the last letter: shows the answer object and tweens the container back to
            // the origin and its starting scale.
            sendAnswerCorrect.SetActive(true);
            letterContainer.transform.DOMove(Vector3.zero, 1f);
            letterContainer.transform.DOScale(beginLetterContainerScale, 1f);
            
        }

        void Update()
        {
            // A press while drawing is allowed enables input for the current group, arms the touch
            // sound, shows the pointer graphic and hides the guiding hand.
            if (allowDraw && Input.GetMouseButtonDown(0))
            {
                isClickMouseButtonDownAfterAllowDraw = allowPlayTouchSound = true;
                pointer.transform.GetChild(0).gameObject.SetActive(true);
                guildingHand.SetActive(false);
            }

            // The pen follows the pointer every frame, including the placeholder pointer before
            // tracing starts.
            penImage.transform.position = pointer.transform.position;
        }

        /// <summary>
        /// Returns the sibling index of one collider overlapping a circle of radius
        /// maxMouseToNodeDistance at the mouse's world position, or -1 if none. With several
        /// overlaps it is whichever collider OverlapCircle returns, not necessarily the closest.
        /// </summary>
        int FindNearestNode()
        {
            Collider2D x = Physics2D.OverlapCircle(Camera.main.ScreenToWorldPoint(Input.mousePosition),
                maxMouseToNodeDistance);

            if (x != null)
                return x.transform.GetSiblingIndex();

            return -1;
        }

        /// <summary>
        /// Sets currentPointerPosition to the highest sibling index among colliders within
        /// distanceBetweenNode of the pointer. It then hides nodes from that index down to 1 and
        /// stops at the first node already hidden, so earlier nodes are not walked again. If
        /// nothing overlaps, the position is kept.
        /// </summary>
        void SetPointerPosition()
        {
            Collider2D[] hitColliders = Physics2D.OverlapCircleAll(pointer.transform.position, distanceBetweenNode);

            int highestIndex = -1;
            
            foreach (Collider2D x in hitColliders)
            {
                if (x.transform.GetSiblingIndex() > highestIndex)
                {
                    highestIndex = x.transform.GetSiblingIndex();
                    currentPointerPosition = x.transform.GetSiblingIndex();
                }
            }

            for (int i = currentPointerPosition; i >= 1; i--)
            {
                GameObject node_ = nodeGroup.transform.GetChild(i).gameObject;

                if (!node_.activeSelf)
                    return;
                else
                    node_.SetActive(false);
            }
        }

        public PathCreator GetPathCreator()
        {
            return pathCreator;
        }

        /// <summary>
        /// Example: in a chain of 5 and 3 nodes, the pointer at index 2 of the second group gives
        /// (2 + 5) / 8 = 0.875.
        /// </summary>
        public float GetCurrentPointerPositionRatio()
        {
            return (float) (currentPointerPosition + sumPreNodeNonStop) / (float) sumNodeNonStop;
        }
    }
}
