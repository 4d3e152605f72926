/*
 * One conveyor cell that is linked to previous and next cell objects, derives and caches its flow
 * direction from their grid positions and its optional gate, then orients its background sprite
 * and shows a tinted gate. Init must run after the links, grid position and gate are set, because
 * the direction is computed once and kept. During a move, CheckCanTransfer tests the previous cell
 * for an obstacle, and PrepareTransfer reassigns the piece on this cell to the previous cell's
 * position while starting the belt and gate animations.
 */
using System.Collections;
using ZalvoRo;
using UnityEngine;

public class ConveyGrid : MonoBehaviour, DoubleLink
{
    private const float GATE_ANIM_DURATION = 0.80f;
    private const float TRANSFER_DURATION = 0.4f;

    /// <summary>
    /// Nullable order key read by ConveyGroup's sort comparison, which also compares groupIndex.
    /// </summary>
    [HideInInspector]
    public int? index
    {
        get;
        set;
    }
    [HideInInspector]
    public int? groupIndex { get; set; }

    public SpriteRenderer backgroundRender;
    public SpriteRenderer gateRender;
    public SpriteRenderer lightRender;
    public GameObject Effect;

    private LoadingQuad animScript;
    private ConnerRotateHelper rotateHelper;
    /// <summary>
    /// Unit vector of the gate side, or zero when there is no gate; HasGate tests for zero.
    /// </summary>
    private Vector2 gate;
    [HideInInspector]
    public Vector2 gridPosition;
    private ConveyDirection mDirection;

    private GameObject prevConvey;   //前一个位置
    private GameObject nextConvey;   //后一个位置

    /// <summary>
    /// Gate tints are picked by ConveyManager.transferCouple / 2, so two consecutive gates share a
    /// colour and the ninth gate onward uses the last entry.
    /// </summary>
    private Color[] colorList = new Color[]
    {
        ColorUtils.HexToColor("#CAF1FF"),
        ColorUtils.HexToColor("#FCFFCA"),
        ColorUtils.HexToColor("#FFA0D1"),
        ColorUtils.HexToColor("#FFBDB2"),
        ColorUtils.HexToColor("#D7FFEE"),
    };

    private Color[] lightColorList = new Color[]
    {
        ColorUtils.HexToColor("#37A8DC"),
        ColorUtils.HexToColor("#E6A128"),
        ColorUtils.HexToColor("#DB2D87"),
        ColorUtils.HexToColor("#FF7364"),
        ColorUtils.HexToColor("#28D68A"),
    };

    void Awake()
    {
        animScript = backgroundRender.gameObject.GetComponent<LoadingQuad>();
        rotateHelper = backgroundRender.gameObject.GetComponent<ConnerRotateHelper>();
    }

    void Start()
    {
        MoveToGrid();
    }

    public void Init()
    {
        UpdateTransform();
        UpdateSprite();
        UpdateGate();
    }

    public void SetGridPosition(Vector2 position)
    {
        gridPosition = position;
    }

    public void SetGatePosition(string gateStr)
    {
        //R U char
        if (string.IsNullOrEmpty(gateStr))
        {
            return;
        }
        // Unrecognised text sets gate to zero, while null or empty text returns early and leaves
        // the earlier value.
        if (gateStr.Equals(GateDirection.U.ToString()))
        {
            gate = Vector2.up;
        }
        else if (gateStr.Equals(GateDirection.R.ToString()))
        {
            gate = Vector2.right;
        }
        else if (gateStr.Equals(GateDirection.D.ToString()))
        {
            gate = Vector2.down;
        }
        else if (gateStr.Equals(GateDirection.L.ToString()))
        {
            gate = Vector2.left;
        }
        else
        {
            gate = Vector2.zero;
        }
    }

    public bool HasGate()
    {
        return !gate.Equals(Vector2.zero);
    }

    public Vector2 GetGate()
    {
        return gate;
    }

    public ConveyDirection GetDirection()
    {
        // Computed once and cached, so later changes to the neighbours or the gate are not picked
        // up.
        if (mDirection == null)
        {
            Vector2 preVector = Vector2.zero;
            Vector2 nextVector = Vector2.zero;

            // Both links must be set before this, as GetPrev and GetNext are cast to GameObject
            // and searched for a ConveyGrid.
            var prev = ((GameObject)GetPrev()).GetComponentInChildren<ConveyGrid>();
            var next = ((GameObject)GetNext()).GetComponentInChildren<ConveyGrid>();

            if (VectorUtils.IsAdjoining(gridPosition, prev.gridPosition)
                && VectorUtils.IsAdjoining(gridPosition, next.gridPosition))
            {
                preVector = VectorUtils.GetDirectionNormalized(gridPosition, prev.gridPosition);
                nextVector = VectorUtils.GetDirectionNormalized(next.gridPosition, gridPosition);
            }
            else if (VectorUtils.IsAdjoining(gridPosition, prev.gridPosition))
            {
                // Only the previous cell touches this one, so the exit is taken from the gate: the
                // outgoing step is the reverse of the gate side.
                preVector = VectorUtils.GetDirectionNormalized(gridPosition, prev.gridPosition);
                if (HasGate())
                {
                    nextVector = -gate;
                }
            }
            else if (VectorUtils.IsAdjoining(gridPosition, next.gridPosition))
            {
                nextVector = VectorUtils.GetDirectionNormalized(next.gridPosition, gridPosition);
                if (HasGate())
                {
                    // Only the next cell touches this one, so the piece enters through the gate:
                    // the incoming step is the gate vector, and enterGate marks the cell for
                    // ConveyGroup's shrink-and-reappear tween.
                    preVector = gate;
                    enterGate = true;
                }
            }

            // If neither neighbour adjoins, both steps stay zero and the direction is the zero
            // vector, which matches no preset in UpdateTransform.
            mDirection = GetDirectionByPreAndNext(preVector, nextVector);
        }
        return mDirection;
    }

    private ConveyDirection GetDirectionByPreAndNext(Vector2 preVector, Vector2 nextVector)
    {
        ConveyDirection conveyDirection;
        Vector2 direction;
        bool clockwise = false;

        // These are the same four clockwise turns as the two-vector ConveyDirection constructor;
        // the flag constructor used below drops the flag when the sum lands on an axis.
        if (preVector.Equals(Vector2.right) && nextVector.Equals(Vector2.up))
        {
            clockwise = true;
        }
        else if (preVector.Equals(Vector2.down) && nextVector.Equals(Vector2.right))
        {
            clockwise = true;
        }
        else if (preVector.Equals(Vector2.left) && nextVector.Equals(Vector2.down))
        {
            clockwise = true;
        }
        else if (preVector.Equals(Vector2.up) && nextVector.Equals(Vector2.left))
        {
            clockwise = true;
        }

        direction = preVector + nextVector;
        direction.Normalize();
        conveyDirection = new ConveyDirection(direction, clockwise);

        return conveyDirection;
    }

    private void UpdateGate()
    {
        if (HasGate())
        {
            CommonUtil.SetActiveSafe(gateRender.gameObject, true);

            // transferCouple is shared by all cells and goes up once per gate shown, so a gate's
            // colour depends on the order in which cells run Init.
            Color gateColor = colorList[Mathf.Min(ConveyManager.transferCouple / 2, colorList.Length - 1)];
            Color lightColor = lightColorList[Mathf.Min(ConveyManager.transferCouple / 2, lightColorList.Length - 1)];
            gateRender.color = gateColor;
            lightRender.color = lightColor;
            // The particle colour is the light colour blended 20% toward white.
            Effect.transform.Find("Particle System").GetComponent<ParticleSystem>().startColor = Color.Lerp(lightColor, Color.white, 0.2f);

            ConveyManager.transferCouple++;
            // Turns the gate sprite to face the gate side; e.g. a gate facing up gives a signed
            // angle of 90 degrees.
            gateRender.transform.localRotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right, gate));
        }
        else
        {
            CommonUtil.SetActiveSafe(gateRender.gameObject, false);
        }
    }

    private void UpdateTransform()
    {
        float angle = 0;
        if (mDirection == null) GetDirection();
        if (mDirection.Equals(ConveyDirection.Right))
        {
            angle = 0;
        }
        else if (mDirection.Equals(ConveyDirection.Up))
        {
            angle = 90;
        }
        else if (mDirection.Equals(ConveyDirection.Left))
        {
            angle = 180;
        }
        else if (mDirection.Equals(ConveyDirection.Down))
        {
            angle = 270;
        }

        else if (mDirection.Equals(ConveyDirection.LeftDown) || mDirection.Equals(ConveyDirection.RightDown))
        {
            angle = 270;
        }
        else if (mDirection.Equals(ConveyDirection.DownRight) || mDirection.Equals(ConveyDirection.UpRight))
        {
            angle = 0;
        }
        else if (mDirection.Equals(ConveyDirection.RightUp) || mDirection.Equals(ConveyDirection.LeftUp))
        {
            angle = 90;
        }
        else if (mDirection.Equals(ConveyDirection.UpLeft) || mDirection.Equals(ConveyDirection.DownLeft))
        {
            angle = 180;
        }

        // A direction that matches no preset, such as zero, keeps angle 0.
        backgroundRender.transform.localRotation = Quaternion.Euler(0, 0, angle);
        backgroundRender.transform.localScale = new Vector3(1, mDirection.isClockwise ? -1 : 1, 1);
    }

    public void UpdateSprite()
    {
        backgroundRender.material = GetConveyMaterialWithDirection(GetDirection().direction);
        backgroundRender.sprite = GetConveySpriteWithDirection(GetDirection().direction);
        
    }

    private void MoveToGrid()
    {

    }

    public Sprite GetConveySpriteWithDirection(Vector2 direction)
    {
        return GameResourceConfig.Instance.GetConveySpriteWithDirection(direction);
    }

    public Material GetConveyMaterialWithDirection(Vector2 direction)
    {
        return GameResourceConfig.Instance.GetConveyMaterialWithDirection(direction);
    }

    public void SetPrev(GameObject convey)
    {
        prevConvey = convey;
    }

    public Object GetPrev()
    {
        return prevConvey;
    }

    public void SetNext(GameObject convey)
    {
        nextConvey = convey;
    }

    public Object GetNext()
    {
        return nextConvey;
    }

    public Chess PrepareTransfer()
    {
        ConveyGrid prev = ((GameObject)GetPrev()).GetComponentInChildren<ConveyGrid>();
        // Reads the piece at this cell from ChessManager's grid by truncating gridPosition to
        // ints.
        Chess chess = ChessManager.Instance.gridChess[(int)gridPosition.x, (int)gridPosition.y];

        RunAnim();
        if (chess != null)
        {
            chess.chessPosition = prev.gridPosition;
            return chess;
        }
        else
        {
            // An empty cell still yields a placeholder piece typed Invalid, so the group's piece
            // list stays aligned with its cell list; ConveyGroup destroys these placeholders.
            Chess tempChess = new GameObject().AddComponent<Chess>();
            tempChess.name = "Chess_Temper";
            tempChess.chessType = ChessType.Invalid;
            tempChess.chessPosition = prev.gridPosition;
            return tempChess;
        }
    }
        
    [HideInInspector]
    public bool enterGate { get; set; }

    void RunAnim()
    {
        StartCoroutine(RunTransferAnim());
        StartCoroutine(RunGateAnim());
    }

    IEnumerator RunTransferAnim()
    {
        // Straight cells scroll through LoadingQuad and corners through the shader timer, and only
        // one of them runs at a time.
        if (!mDirection.IsCorner())
        {
            animScript.enabled = true;
            rotateHelper.enabled = false;
            animScript.moveSpeed = 12.5f;
        }
        else
        {
            animScript.enabled = false;
            rotateHelper.enabled = true;
            // SetSpeedByDuration(0.4, 2) gives about 7.855 per second, so the shader total
            // advances about 3.142 during the 0.4 s wait below.
            rotateHelper.SetSpeedByDuration(TRANSFER_DURATION, 2);
        }

        yield return new WaitForSeconds(TRANSFER_DURATION);

        animScript.enabled = false;
        rotateHelper.enabled = false;

        // Both helpers are off after the wait; LoadingQuad is reset here, and ConnerRotateHelper
        // resets itself through OnDisable when it was running.
        animScript.Reset();
    }

    IEnumerator RunGateAnim()
    {
        if (HasGate())
        {
            CommonUtil.SetActiveSafe(Effect, true);
        }
        // The effect is switched off after 0.8 s even when no gate turned it on.
        yield return new WaitForSeconds(GATE_ANIM_DURATION);

        CommonUtil.SetActiveSafe(Effect, false);
    }

    public bool CheckCanTransfer()
    {
        ConveyGrid prev = ((GameObject)GetPrev()).GetComponentInChildren<ConveyGrid>();
        if (prev != null)
        {
            // Transfer is blocked when the previous cell's grid entry has any obstacle type other
            // than Invalid.
            ZalvoRo.Grid grid = GridManager.Instance.gridCells[(int)prev.gridPosition.x, (int)prev.gridPosition.y];
            if (grid.gridObstacleType != GridObstacleType.Invalid)
            {
                return false;
            }
        }
        
        return true;
    }
}
