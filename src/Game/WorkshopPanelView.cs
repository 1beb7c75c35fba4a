/*
 * Drives the workshop screen where the current block set is edited. It switches between edit and
 * view modes, shows the set's shape button, opens the subject selector and fills a property list.
 * SetInfo reloads the current set from the profile and redraws. Shape changes write into
 * currentSet and push it to the profile's numa at once. The mode buttons hand the switch to the
 * game controller, while ChangeGUIMode redraws the mode-dependent parts.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game 
{
public class WorkshopPanelView : PanelView
{

	//button panel
	public Button btnEdit,btnView,btnSave;
    public TabButtonView[] tabButtons;

    //Block panel
    public Image bgReshet;

    //middle panel
    public ShapeButtonView btnShape;

	//info panel
	public GameObject propertyPrefab;
	public Transform propertyPanel;
    //selector panel
    public SubjectSelectorView subjectSelectorView;

    public AudioClip changeBlockClip;
    public AudioClip removeBlockClip;

    /// <summary>
    /// Defaults to the first tab button on the first SetInfo.
    /// </summary>
    private TabButtonView currentTab;
    /// <summary>
    /// The profile's current set as fetched by SetInfo. ChangeShape, RemoveShape and the view-mode
    /// property list dereference it, so SetInfo must have found a set.
    /// </summary>
    private BlockSet currentSet;

    /// <summary>
    /// Starts true and is set back to true by every SetInfo.
    /// </summary>
    private bool isEdit = true;

    public float startAlpha = 0.1f;

	void Start()
    {
        
    }

    /// <summary>
    /// Closes the panel, then the selector, then tells the game controller the workshop closed.
    /// </summary>
    public override void Close()
    {
        base.Close();
        subjectSelectorView.Close();
        GameManeger.Instance.mainApp.gameController.CloseWorkshop();
    }

	public void SetInfo () 
	{
        isEdit = true;
        UpdateGoldCount();
        // When the profile has no current set, the shape button keeps its previous contents.
        currentSet = GameManeger.Instance.currentProfile.GetCurrentSet();
        if (currentSet != null)
        {
            btnShape.SetInfo(currentSet.shape);
        }
        if (tabButtons != null)
        {
            // The tab defaults to element 0, so an empty array throws here.
            if (currentTab == null)
            {
                currentTab = tabButtons[0];
            }
            foreach (TabButtonView tb in tabButtons)
            {
                tb.SetInfo();
            }
        }
        VisualizeEditGUI(isEdit);
	}

    /// <summary>
    /// Toggles the selector from the shape button. If the button is selected, the selector closes.
    /// If not, points are unselected on the game controller and the selector opens for the button's
    /// shape. ChangeSelected runs last in both cases, so the test reads the state from before the
    /// tap.
    /// </summary>
    public void OnShapeClick()
    {
        if (btnShape.isSelected == true)
        {
            CloseSelector();
        }
        else
        {
            GameManeger.Instance.mainApp.gameController.UnSelectPoints();
            subjectSelectorView.Open(btnShape.shape);
        }
        btnShape.ChangeSelected();
    }

    public void OnChangeToEditMode()
    {
        ChangeMode(true);
    }

    /// <summary>
    /// The profile is saved before leaving edit mode.
    /// </summary>
    public void OnChangeToViewMode()
    {
        GameManeger.Instance.SaveProfile();
        ChangeMode(false);
    }

    public void OnNumaInfoViewOpen()
    {
        subjectSelectorView.CloseCurrentInfoPanel(null);
        GameManeger.Instance.mainApp.menuController.OpenNumaInfoPanelView();
    }

    public void ChangeGUIMode(bool inIsEdit)
    {
        isEdit = inIsEdit;
        VisualizeEditGUI(isEdit);
    }

    public void OnOpenMainMenu()
    {
        GameManeger.Instance.mainApp.menuController.OpenMainMenuView();
    }

    public void OnCurrentLevelViewOpen()
    {
        GameManeger.Instance.mainApp.menuController.OpenLevelPoint(GameManeger.Instance.currentProfile.currentLevel);
    }

    public void OnGoldClick()
    {
        GameManeger.Instance.mainApp.menuController.OpenStortePanelView("WorkshopPanelView");
    }

    #region selector

    public void OpenSelector(BlockType blockType, Block block)
    {
        subjectSelectorView.Open(blockType, block);
    }

    public void OpenSelector(Skin inSkin)
    {
        subjectSelectorView.Open(inSkin);
    }
    
    public void CloseSelector()
    {
        subjectSelectorView.Close();
    }

    public void OnChangeSet(int setIndex)
    {
        // Picking the set that is already current does nothing. The id is written first so that
        // SetInfo fetches the new set. numa is then updated from that fresh set before the save
        // and the workshop reopen.
        if (GameManeger.Instance.currentProfile.currentSetID != setIndex)
        {
            GameManeger.Instance.currentProfile.currentSetID = setIndex;
            SetInfo();
            GameManeger.Instance.currentProfile.numa.SetInfo(currentSet);
            GameManeger.Instance.SaveProfile();
            GameManeger.Instance.mainApp.gameController.OpenWorkshop();
        }
    }

    public void OnChangeSelectedBlock(SubjectItemView itemView)
    {
        GameManeger.Instance.mainApp.audioManager.PlaySound2D(changeBlockClip);
        subjectSelectorView.ChangeSelectedItem(itemView);
    }

    public void OnRemoveSelectedBlock()
    {
        GameManeger.Instance.mainApp.audioManager.PlaySound2D(removeBlockClip);
        subjectSelectorView.RemoveSelectedItem();
    }

    public void CloseBlockInfoPanel(SubjectItemView item)
    {
        subjectSelectorView.CloseCurrentInfoPanel(item);
    }
    #endregion

    public void UnSelectButtons()
    {
        btnShape.SetSelected(false);
    }

    #region shape

    public void ChangeShape(Shape inShape, SubjectItemView itemView)
    {
        // Choosing the shape already in the set, matched by id, returns early and leaves the
        // selector untouched. With no shape yet, any choice goes through.
        if (currentSet.shape != null && currentSet.shape.id == inShape.id)
        {
            return;
        }
        btnShape.SetInfo(inShape);
        currentSet.shape = inShape;
        // numa is refreshed from the edited set right away, before the selector's selection moves.
        GameManeger.Instance.currentProfile.numa.SetInfo(currentSet);

        subjectSelectorView.ChangeSelectedItem(itemView);
    }

    public void RemoveShape()
    {
        btnShape.SetInfo(null);
        currentSet.shape = null;
        GameManeger.Instance.currentProfile.numa.SetInfo(currentSet);

        subjectSelectorView.RemoveSelectedItem();
    }

    #endregion

    #region block property

    /// <summary>
    /// Property rows are rebuilt from scratch on each call. Only stats above zero get a row, so a
    /// block with all stats at zero shows an empty panel. The panel is shown only when visibility
    /// is asked for and a block is given.
    /// </summary>
    public void SetBlockPropertyPanel(bool isVisible,  Block block)
    {
        if (isVisible && block != null)
        {
            Help.Instance.ClearChildObjects(propertyPanel);
            SetProperty(block.health, string.Empty, "0031", 153);
            SetProperty(block.defence, string.Empty, "shield2", 154);
            SetProperty(block.speed, string.Empty, "0066", 156);
            SetProperty(block.carrying, string.Empty, "carrying", 155);
            SetProperty(block.fireDamage, string.Empty, "0025", 159);
            SetProperty(block.fireRate, string.Empty, "0069", 160);
            SetProperty(block.radius, string.Empty, "0018", 158);
            SetProperty(block.repairSpeed, string.Empty, "0010", 164);
        }
        else
        {
            Help.Instance.ClearChildObjects(propertyPanel);
        }

        propertyPanel.gameObject.SetActive(isVisible && block != null);
    }

    #endregion
    #region gui

    /// <summary>
    /// Edit mode shows the view button and the shape button; view mode shows the edit button and
    /// the numa property list. Both modes close the selector and unselect the shape button.
    /// </summary>
    private void VisualizeEditGUI(bool isEdit)
    {
        //mode panel
        btnView.gameObject.SetActive(isEdit);
        btnEdit.gameObject.SetActive(!isEdit);
        //center panel
        btnShape.gameObject.SetActive(isEdit);
        //info panel
        SetPropertyPanel(isEdit);
        //Selector panel
        CloseSelector();
        //buttons
        UnSelectButtons();
    }

    private void SetPropertyPanel(bool isEdit)
    {
        // In view mode the list is rebuilt from the game controller's numa after that numa is
        // updated from currentSet. In edit mode the rows are left in place but the panel is
        // hidden.
        if (!isEdit)
        {
            Help.Instance.ClearChildObjects(propertyPanel);
            Numa numa = GameManeger.Instance.mainApp.gameController.numaView.numa;
            numa.SetInfo(currentSet);

            SetProperty(numa.health,  string.Empty, "0031", 153);
            SetProperty(numa.defence,  string.Empty, "shield2", 154);
            SetProperty(numa.speed,  string.Empty, "0066", 156);
            SetProperty(numa.carrying,  string.Empty, "carrying", 155);
            SetProperty(numa.DPS,  string.Empty, "0040", 162);
            SetProperty(numa.repairSpeed,  string.Empty, "0010", 164);
            SetProperty(numa.luck, string.Empty, "Right_Lavr", 174);
        }
        propertyPanel.gameObject.SetActive(!isEdit);
    }

    /// <summary>
    /// Zero or negative values add no row: speed 0 is skipped, while 2.5 adds a row showing "2.5".
    /// pAddValue is passed through unchanged.
    /// </summary>
    private void SetProperty(float pValue, string pAddValue, string icon, int labelID)
    {
        if (pValue > 0)
        {
            PropertyView view = Instantiate(propertyPrefab, propertyPanel).GetComponent<PropertyView>();
            view.SetInfo(pValue.ToString(), pAddValue, icon, labelID);
        }
    }

    #endregion
    #region mode

    /// <summary>
    /// Closes the selector, then hands the mode change to the game controller; this method does not
    /// redraw the GUI itself.
    /// </summary>
    private void ChangeMode(bool isEdit)
    {
        CloseSelector();
        GameManeger.Instance.mainApp.gameController.ChangeWorkshopMode(isEdit);
    }

    #endregion
}
}
