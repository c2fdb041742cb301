/*
 * Lets the player drag a cell whose CellData.type is "mobile" and swap it with the cell it is
 * dropped on. A press on CellManager.currentCell records its slot position. OnDrag moves it along
 * a plane facing the camera or panel. On release ReplaceCell checks the drop against
 * CellManager.secondCell and tweens that cell into the freed slot. When the tween ends, BackDepth
 * swaps the two cells in Level.level_list, with their index, row and column, then snaps both,
 * saves and checks for a win. In hint mode (level.startPrompt), a press moves the cell straight
 * into the slot numbered by its own cell_ID.
 */
using UnityEngine;

/// <summary>
/// Simple drag functionality.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Object")]
[ExecuteInEditMode]
public class CellDragAndDrop : MonoBehaviour
{
    /// <summary>
    /// Found by name in Start. Gives the hint flags, the hint display, tube highlighting and the
    /// win check.
    /// </summary>
    Level level;
    /// <summary>
    /// Turned into scrollMomentum in OnEnable and then zeroed, so the conversion runs once.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    float scrollWheelFactor = 0;

    /// <summary>
    /// None stops momentum building up. MomentumAndSpring checks the panel bounds only on release.
    /// The other effects check the bounds on every drag step.
    /// </summary>
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    /// <summary>
    /// Scale value applied to the drag delta. Set X or Y to 0 to disallow dragging in that direction.
    /// </summary>

    [SerializeField]
    protected Vector3 scale = new Vector3(1, 1, 0);

    /// <summary>
    /// Effect to apply when dragging.
    /// </summary>

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;

    /// <summary>
    /// Target object this script will be dragging (by moving it's position, panel, or scroll view).
    /// </summary>

    public Transform target;

    /// <summary>
    /// Movement vector applied when the object is being scrolled.
    /// </summary>

    public Vector3 scrollMomentum = Vector3.zero;

    /// <summary>
    /// Strength of the momentum effect. The lower the value, the less travel distance there will be.
    /// </summary>

    public float momentumAmount = 35f;

    /// <summary>
    /// Built at press time through the touch's world position. OnDrag raycasts each touch onto it
    /// to get world-space movement.
    /// </summary>
    Plane mPlane;
    /// <summary>
    /// World position built up by Move while a panel is set. It keeps fractions, so rounding the
    /// shown position loses no movement.
    /// </summary>
    Vector3 mTargetPos;
    /// <summary>
    /// Plane hit from the previous OnDrag; offset is the difference from it.
    /// </summary>
    Vector3 mLastPos;
    Vector3 mMomentum = Vector3.zero;
    Vector3 mScroll = Vector3.zero;
    /// <summary>
    /// Content bounds in panel-local space. OnDrag shifts them by the target's own movement instead
    /// of recomputing them.
    /// </summary>
    Bounds mBounds;
    /// <summary>
    /// Base cell size, used in Start to set the drop tolerance.
    /// </summary>
    float cell_width = 374;
    float cell_height = 324;
    /// <summary>
    /// Only the touch that began the press may drag or release the cell.
    /// </summary>
    int mTouchID;
    /// <summary>
    /// False until the first drag event after a press. That event only sets mLastPos, so a stale
    /// mLastPos from an earlier drag causes no jump.
    /// </summary>
    bool mStarted = false;
    bool mPressed = false;

    /// <summary>
    /// Whether dragging will be restricted to be within the parent scroll view.
    /// </summary>

    public UIPanel panelRegion;

    public bool restrictWithinPanel = false;

    /// <summary>
    /// Content of the panel to clamp within the bounds.
    /// </summary>

    public UIRect contentRect;

    /// <summary>
    /// Drag movement vector representing the delta in the scale factor with copied objects.
    /// </summary>

    public Vector3 dragMovement { get { return scale; } set { scale = value; } }

    /// <summary>
    /// startPosition is the dragged cell's slot from SelectCell. endPosition is where ReplaceCell
    /// places the cell on release.
    /// </summary>
    [HideInInspector]
    public Vector3 startPosition, endPosition;
    Vector3 tempPosition;
    /// <summary>
    /// Half-width and half-height of the box around the target cell that counts as a hit; the
    /// comparisons are strict.
    /// </summary>
    [HideInInspector]
    public float delta_X, delta_Y;

    /// <summary>
    /// Set by a press in hint mode. BackDepth reads it to fix the cell and use up a hint, then
    /// clears it.
    /// </summary>
    bool prompt = false;

    private void Start()
    {
        level = GameObject.Find("LevelWnd").GetComponent<Level>();
        // With template scale 1, delta_X = 374 × 0.7 = 261.8 and delta_Y = 324 × 0.7 = 226.8.
        delta_X = cell_width * 0.7f * Level.templates[CellManager.number_template].scale.x;
        delta_Y = cell_height * 0.7f * Level.templates[CellManager.number_template].scale.y;
    }

    void OnEnable()
    {
        // Cells of any other type skip drag setup; only "mobile" cells react.
        if (target.gameObject.GetComponent<CellData>().type == "mobile")
        {
            if (scrollWheelFactor != 0f)
            {
                scrollMomentum = scale * scrollWheelFactor;
                scrollWheelFactor = 0f;
            }

            // Outside play mode contentRect is left alone; in play it defaults to the target's own
            // widget.
            if (contentRect == null && target != null && Application.isPlaying)
            {
                UIWidget w = target.GetComponent<UIWidget>();
                if (w != null) contentRect = w;
            }

            mTargetPos = (target != null) ? target.position : Vector3.zero;
            endPosition = Vector3.zero;
        }
    }

    void OnDisable() {  if (target.gameObject.GetComponent<CellData>().type == "mobile")  {mStarted = false;    }}

    /// <summary>
    /// Automatically find the panel responsible for the dragging operation.
    /// </summary>

    void FindPanel()//Найдем ближайшарю панель таблицы
    {
        // Searches upward from the target's parent. When no panel is found, restriction is turned
        // off, so UpdateBounds is never reached without a panel.
        panelRegion = (target != null) ? UIPanel.Find(target.transform.parent) : null;//Находит в родителя панель. class UIPanel Мне нужно найти панель в таблице
        if (panelRegion == null) restrictWithinPanel = false;
    }

    /// <summary>
    /// Update the bounds relative to the panel.
    /// </summary>

    void UpdateBounds()//Обновляет границы вокруг панели
    {
        // The four world corners of contentRect are moved into panel-local space, and the bounds
        // start at the first corner and grow to hold the other three.
        if (contentRect)//Если есть ссылка на виджет
        {
            Transform myTrans = panelRegion.cachedTransform;
            Matrix4x4 toLocal = myTrans.worldToLocalMatrix;
            Vector3[] corners = contentRect.worldCorners;

            for (int i = 0; i < 4; ++i)
                corners[i] = toLocal.MultiplyPoint3x4(corners[i]);

            mBounds = new Bounds(corners[0], Vector3.zero);
            for (int i = 1; i < 4; ++i) mBounds.Encapsulate(corners[i]);
        }
        else mBounds = NGUIMath.CalculateRelativeWidgetBounds(panelRegion.cachedTransform, target);
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnPress(bool pressed)
    {
        if (target.gameObject.GetComponent<CellData>().type == "mobile")
        {
            // In hint mode the first press skips dragging. SelectCell records the current slot,
            // and ReplaceCellPrompt moves the cell to the slot given by its cell_ID.
            if (level.startPrompt)
            {
                SelectCell();
                ReplaceCellPrompt();
                level.startPrompt = false;
                prompt = true;
            }
            else
            {
                // Ignores NGUI's right and middle mouse buttons.
                if (UICamera.currentTouchID == -2 || UICamera.currentTouchID == -3)
                    return;

                // Presses are ignored while the time scale is above 0 but below 0.01; a time scale
                // of exactly 0 still allows them.
                float ts = Time.timeScale;
                if (ts < 0.01f && ts != 0f) return;

                if (enabled && NGUITools.GetActive(gameObject) && target != null)
                {
                    if (pressed)
                    {
                        if (!mPressed)
                        {
                            mTouchID = UICamera.currentTouchID;
                            // Only the current cell records its start slot, and only it is placed
                            // by ReplaceCell on release.
                            if (gameObject.GetComponent<CellData>().cell_ID == CellManager.currentCell)
                            {
                                SelectCell();
                            }
                            mPressed = true;
                            mStarted = false;
                            // Snaps the target to whole units and syncs mTargetPos to its real
                            // position before dragging starts.
                            CancelMovement();

                            if (restrictWithinPanel && panelRegion == null) FindPanel();
                            if (restrictWithinPanel) UpdateBounds();

                            // Stops any SpringPosition from pulling the cell while it is held.
                            CancelSpring();

                            Transform trans = UICamera.currentCamera.transform;

                            // The plane faces back from the panel's rotation, or the camera's if
                            // there is no panel, and passes through the touch point.
                            mPlane = new Plane((panelRegion != null ? panelRegion.cachedTransform.rotation : trans.rotation) * Vector3.back,
                                UICamera.lastWorldPosition);
                        }
                    }
                    else if (mPressed && mTouchID == UICamera.currentTouchID)
                    {
                        mPressed = false;
                        // Release of the current cell decides the swap or the return to its start
                        // slot.
                        if (gameObject.GetComponent<CellData>().cell_ID == CellManager.currentCell)
                        {
                            ReplaceCell();
                        }
                        // For MomentumAndSpring the bounds check runs only now. If it moves the
                        // target, leftover movement is cancelled.
                        if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring && panelRegion.ConstrainTargetToBounds(target, ref mBounds, false))
                        {
                            CancelMovement();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drag the object along the plane.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        if (target.gameObject.GetComponent<CellData>().type == "mobile")
        {
            {
                if (mPressed && mTouchID == UICamera.currentTouchID && enabled && NGUITools.GetActive(gameObject) && target != null)
                {
                    // Lets NGUI use the distance moved to decide whether the release still counts
                    // as a click.
                    UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

                    Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
                    float dist = 0f;

                    if (mPlane.Raycast(ray, out dist))
                    {
                        Vector3 currentPos = ray.GetPoint(dist);
                        Vector3 offset = currentPos - mLastPos;
                        mLastPos = currentPos;

                        // On the first step only the hit point is stored.
                        if (!mStarted)
                        {
                            mStarted = true;
                            offset = Vector3.zero;
                        }

                        // The offset is scaled along the target's local axes. The default scale
                        // (1, 1, 0) removes local z, so the cell stays in its plane.
                        if (offset.x != 0f || offset.y != 0f)
                        {
                            offset = target.InverseTransformDirection(offset);
                            offset.Scale(scale);
                            offset = target.TransformDirection(offset);
                        }

                        // Adjust the momentum
                        if (dragEffect != DragEffect.None)
                            mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                        // Move the target
                        {
                            // Position before the move, so mBounds can shift by the same local
                            // distance.
                            Vector3 before = target.localPosition;
                            Move(offset);

                            if (restrictWithinPanel)
                            {
                                mBounds.center = mBounds.center + (target.localPosition - before);
                                // Other drag effects hold the target inside the panel on every
                                // step.
                                if (dragEffect != DragEffect.MomentumAndSpring && panelRegion.ConstrainTargetToBounds(target, ref mBounds, true))
                                {
                                    CancelMovement();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Move the dragged object by the specified amount.
    /// </summary>

    void Move(Vector3 worldDelta)
    {
        // With a panel, the position is rounded to whole units in parent space. For example, a
        // local x of 12.6 becomes 13, and a Rigidbody gets the rounded point back in world space.
        // Without a panel the delta is added with no rounding.
        if (panelRegion != null)
        {
            mTargetPos += worldDelta;

            // Move the scroll view
            Transform t = target.parent;
            Rigidbody rb = target.GetComponent<Rigidbody>();

            if (t != null)
            {
                Vector3 localPos = t.worldToLocalMatrix.MultiplyPoint3x4(mTargetPos);
                localPos.x = Mathf.Round(localPos.x);
                localPos.y = Mathf.Round(localPos.y);

                if (rb != null)
                {
                    localPos = t.localToWorldMatrix.MultiplyPoint3x4(localPos);
                    rb.position = localPos;
                }
                else
                {
                    target.localPosition = localPos;
                }
            }
            else if (rb != null)
            {
                rb.position = mTargetPos;
            }
            else
            {
                target.position = mTargetPos;
            }

            // Keeps any scroll view's scrollbars in step with the moved content.
            UIScrollView sv = panelRegion.GetComponent<UIScrollView>();
            if (sv != null) sv.UpdateScrollbars(true);
        }
        else target.position += worldDelta;
    }

    /// <summary>
    /// Cancel the movement in order for example to start a smooth spring-back.
    /// </summary>

    public void CancelMovement()
    {
        // Rounds all three local coordinates. Then it resets the accumulated position and motion,
        // so a later Move starts from the snapped spot.
        if (target != null)
        {
            Vector3 pos = target.localPosition;
            pos.x = Mathf.RoundToInt(pos.x);
            pos.y = Mathf.RoundToInt(pos.y);
            pos.z = Mathf.RoundToInt(pos.z);
            target.localPosition = pos;
        }

        mTargetPos = (target != null) ? target.position : Vector3.zero;
        mMomentum = Vector3.zero;
        mScroll = Vector3.zero;
    }

    /// <summary>
    /// Cancel any possible spring-back effects on the object.
    /// </summary>

    public void CancelSpring() { SpringPosition sp = target.GetComponent<SpringPosition>(); if (sp != null) sp.enabled = false; }

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            mScroll -= scrollMomentum * (delta * 0.05f);
        }
    }

    /// <summary>
    /// Uses the slot coordinates stored on level_list at this cell's own index: x = column ×
    /// offset_cell_X, y = −row × offset_cell_Y. For example, column −3 and row −5 give (−3 ×
    /// offset_cell_X, 5 × offset_cell_Y).
    /// </summary>
    void SelectCell()
    {
        startPosition = new Vector3(Level.level_list[gameObject.GetComponent<CellData>().index].GetComponent<CellData>().column * Level.offset_cell_X,
                                        Level.level_list[gameObject.GetComponent<CellData>().index].GetComponent<CellData>().row * -Level.offset_cell_Y, 0);
    }

    /// <summary>
    /// CellManager.secondCell holds the cell_ID of the drop target, or −1 if there is none. On a
    /// hit the target cell is tweened to startPosition, and the dragged cell takes the target's
    /// slot.
    /// </summary>
    void ReplaceCell()
    {
        bool replaced = false;

        if (CellManager.secondCell != -1) // если данные для ячейки которая будет поставлена есть
        {
            for (int i = 0, imax = Level.level_list.Count; i < imax; ++i) // перебераем все ячейки на поле
            {
                if (Level.level_list[i].GetComponent<CellData>().cell_ID == CellManager.secondCell) // если это искомая ячейка, то
                {
                    endPosition = Level.level_list[i].transform.localPosition; // записываем позицию искомой ячейки
                    tempPosition = gameObject.transform.localPosition; // записываем временую позицию драгндгая
                    // With endPosition.x = 100 and delta_X = 261.8, a drop hits for any x strictly
                    // between −161.8 and 361.8; y is checked the same way.
                    if (tempPosition.x < endPosition.x + delta_X && tempPosition.x > endPosition.x - delta_X &&
                        tempPosition.y < endPosition.y + delta_Y && tempPosition.y > endPosition.y - delta_Y)
                    {
                        replaced = true;
                        {
                            // Depth 15 draws the moving cell above the others until BackDepth
                            // resets it to 0.
                            Level.level_list[i].GetComponent<CellGetChild>().UpdateDepth(15);
                            CellManager.secondIndex = Level.level_list[i].GetComponent<CellData>().index;
                            Level.level_list[i].GetComponent<UIPlaySound>().Play();
                            Level.level_list[i].GetComponent<UIButton>().isEnabled = false;
                            TweenPosition tween = TweenPosition.Begin(Level.level_list[i], 0.1f, new Vector3(startPosition.x, startPosition.y, 0));
                            // The final true makes BackDepth run only once, when this tween
                            // finishes.
                            EventDelegate.Add(tween.onFinished, BackDepth, true);
                        }
                    }
                    else // если ячейку отпустили не над искомой ячейкой, то
                    {
                        endPosition = startPosition; // обратно в начальную позицию
                    }
                    // Cleared after the match is handled, so the next release needs a new target.
                    CellManager.secondCell = -1;
                }
            }
        }
        else // если второй ячейки нету
        {
            endPosition = startPosition; //обратно в начальную позицию
        }

        // Applied at once: on a hit the dragged cell takes the target's old slot, otherwise it
        // returns to startPosition.
        target.localPosition = endPosition;
        target.gameObject.GetComponent<UIButton>().isEnabled = true;

        if (!replaced)
        {
            // If a missed drop leaves the cell exactly where the previous swap partner sits, both
            // cells are snapped back to the slots given by their own row and column.
            if (target.localPosition == Level.level_list[CellManager.secondIndex].transform.localPosition)
            {
                target.localPosition = new Vector3(Level.level_list[gameObject.GetComponent<CellData>().index].GetComponent<CellData>().column * Level.offset_cell_X,
                                                   Level.level_list[gameObject.GetComponent<CellData>().index].GetComponent<CellData>().row * -Level.offset_cell_Y, 0);
                Level.level_list[CellManager.secondIndex].transform.localPosition = new Vector3(Level.level_list[CellManager.secondIndex].GetComponent<CellData>().column * Level.offset_cell_X,
                                                                                          Level.level_list[CellManager.secondIndex].GetComponent<CellData>().row * -Level.offset_cell_Y, 0);
            }
        }
    }

    /// <summary>
    /// Uses this cell's cell_ID as the level_list index of its home slot. That slot's occupant is
    /// tweened to startPosition and this cell jumps into the slot.
    /// </summary>
    void ReplaceCellPrompt()
    {
        int index = gameObject.GetComponent<CellData>().cell_ID;
        endPosition = Level.level_list[index].transform.localPosition;

        Level.level_list[index].GetComponent<CellGetChild>().UpdateDepth(15);
        CellManager.secondIndex = Level.level_list[index].GetComponent<CellData>().index;
        Level.level_list[index].GetComponent<UIPlaySound>().Play();
        Level.level_list[index].GetComponent<UIButton>().isEnabled = false;
        TweenPosition tween = TweenPosition.Begin(Level.level_list[index], 0.1f, new Vector3(startPosition.x, startPosition.y, 0));
        EventDelegate.Add(tween.onFinished, BackDepth, true);
        CellManager.secondCell = -1;
        target.localPosition = endPosition;
        target.gameObject.GetComponent<UIButton>().isEnabled = true;
    }

    /// <summary>
    /// Runs when the partner's tween ends. Here index is the partner's list position and tempIndex1
    /// is the dragged cell's.
    /// </summary>
    void BackDepth()
    {
        int index = CellManager.secondIndex;
        GameObject temp;
        int tempindex, row, column;
        int tempIndex1;

        tempIndex1 = gameObject.GetComponent<CellData>().index;

        Level.level_list[index].GetComponent<CellGetChild>().UpdateDepth(0);
        gameObject.GetComponent<CellGetChild>().UpdateDepth(0);
        Level.level_list[index].GetComponent<UIButton>().isEnabled = true;

        // свитч объектов в level_list
        temp = Level.level_list[tempIndex1];
        // Swapping the list entries and then the index, row and column fields keeps each CellData
        // in step with its position in level_list.
        Level.level_list[tempIndex1] = Level.level_list[index];
        Level.level_list[index] = temp;

        // свитч index
        tempindex = Level.level_list[tempIndex1].GetComponent<CellData>().index;
        Level.level_list[tempIndex1].GetComponent<CellData>().index = Level.level_list[index].GetComponent<CellData>().index;
        Level.level_list[index].GetComponent<CellData>().index = tempindex;

        // свитч row
        row = Level.level_list[tempIndex1].GetComponent<CellData>().row;
        Level.level_list[tempIndex1].GetComponent<CellData>().row = Level.level_list[index].GetComponent<CellData>().row;
        Level.level_list[index].GetComponent<CellData>().row = row;

        // свитч column
        column = Level.level_list[tempIndex1].GetComponent<CellData>().column;
        Level.level_list[tempIndex1].GetComponent<CellData>().column = Level.level_list[index].GetComponent<CellData>().column;
        Level.level_list[index].GetComponent<CellData>().column = column;

        // Each cell is snapped to the exact position of its new slot if it is off it.
        if (Level.level_list[tempIndex1].transform.localPosition != new Vector3(Level.level_list[tempIndex1].GetComponent<CellData>().column * Level.offset_cell_X,
                                                   Level.level_list[tempIndex1].GetComponent<CellData>().row * -Level.offset_cell_Y, 0))
        {
            Level.level_list[tempIndex1].transform.localPosition = new Vector3(Level.level_list[tempIndex1].GetComponent<CellData>().column * Level.offset_cell_X,
                                                   Level.level_list[tempIndex1].GetComponent<CellData>().row * -Level.offset_cell_Y, 0);
        }
        if (Level.level_list[index].transform.localPosition != new Vector3(Level.level_list[index].GetComponent<CellData>().column * Level.offset_cell_X,
                                                   Level.level_list[index].GetComponent<CellData>().row * -Level.offset_cell_Y, 0))
        {
            Level.level_list[index].transform.localPosition = new Vector3(Level.level_list[index].GetComponent<CellData>().column * Level.offset_cell_X,
                                                   Level.level_list[index].GetComponent<CellData>().row * -Level.offset_cell_Y, 0);
        }

        if (prompt)
        {
            // After a hint swap the cell at the hinted slot becomes fixed, so it can no longer be
            // dragged.
            Level.level_list[index].GetComponent<CellData>().type = "fixed";
            Level.level_list[index].GetComponent<CellGetChild>().normalImg.GetComponent<UISprite>().spriteName = "cell_fixed";
            level.StopPrompt();
            // The hint count is lowered only while it is above 0, so it never goes negative.
            var count = PlayerPrefs.GetInt("CountPrompt");
            if(count > 0)
                PlayerPrefs.SetInt("CountPrompt", count - 1);
            level.ShowPrompt();
            prompt = false;
        }
        
        // Runs after every swap: tubes are re-highlighted and the board is saved before the win
        // check.
        level.HighlightTube();
        Level.Save();
        if (level.isCoincidence())
        {
            level.WinLevel();
            PlayerPrefs.SetInt("start_level_flag", 0);
        }
    }
}
