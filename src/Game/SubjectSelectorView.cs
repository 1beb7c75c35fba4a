/*
 * Runs a picker panel that lists the current profile's crafted blocks of one type, its crafted
 * shapes or its crafted skins as SubjectItemView cards. Each Open overload shows the panel through
 * the Animator's IsOpen flag, closes any open info panel and rebuilds the cards; when the passed
 * item is among them, it scrolls the list to that card. An empty list shows an error message
 * instead of playing the sound. Two references are kept: curentBlockSelected is the card in use,
 * moved by ChangeSelectedItem and RemoveSelectedItem, and curentItemSelected is the card whose
 * info panel is open, kept to one at a time by CloseCurrentInfoPanel.
 */
using System.Collections.Generic;
using mvc;
using Common;
using UnityEngine;

namespace Game
{

    public class SubjectSelectorView : mvc.View
    {
        public Transform imageList;
        public GameObject scrollItem;
        public GameObject scrollCell;

        public AudioClip openBlockClip;
        public AudioClip openSkinClip;
        public AudioClip openShapeClip;

        /// <summary>
        /// The card whose item is in use; Open scrolls to it after a rebuild.
        /// </summary>
        private SubjectItemView curentBlockSelected;
        /// <summary>
        /// The card whose info panel is open, or null.
        /// </summary>
        private SubjectItemView curentItemSelected;

        private Animator animator;

        /// <summary>
        /// Width of one card in position units; Open scrolls by multiples of it.
        /// </summary>
        private float itemWidth = 144f;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        // Start is called before the first frame update
        void Start()
        {
            
        }

        public void Open(BlockType blockType, Block block)
        {
            animator.SetBool("IsOpen", true);
            // Passing null closes whichever info panel is open and clears the reference; it must
            // run before SetBlockList, which resets the reference without closing anything.
            CloseCurrentInfoPanel(null);
            if (SetBlockList(blockType, block))
            {
                // play sound
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(openBlockClip);
                if (curentBlockSelected != null)
                {
                    if (curentItemSelected != null)
                    {
                        curentItemSelected.OpenInfoPanel();
                    }
                    // Sets the list's x outright rather than offsetting it: a card at index 3 puts
                    // the list at x = -432, while y and z stay as they are.
                    imageList.position = new Vector3(-1 * itemWidth * curentBlockSelected.scriollIndex, imageList.position.y, imageList.position.z);
                }
            }
            else
            {
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(243), Vector3.zero, AlertType.Error);
            }
        }

        public void Open(Shape shape)
        {
            animator.SetBool("IsOpen", true);
            CloseCurrentInfoPanel(null);
            if (SetShapeList(shape))
            {
                // play sound
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(openShapeClip);
                if (curentBlockSelected != null)
                {
                    if (curentItemSelected != null)
                    {
                        curentItemSelected.OpenInfoPanel();
                    }
                    imageList.position = new Vector3(-1 * itemWidth * curentBlockSelected.scriollIndex, imageList.position.y, imageList.position.z);
                }
            }
            else
            {
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(244), Vector3.zero, AlertType.Error);
            }
        }

        public void Open(Skin skin)
        {
            animator.SetBool("IsOpen", true);
            CloseCurrentInfoPanel(null);
            if (SetSkinList(skin))
            {
                // play sound
                GameManeger.Instance.mainApp.audioManager.PlaySound2D(openSkinClip);
                if (curentBlockSelected != null)
                {
                    // SetSkinList never sets curentItemSelected, so for skins no info panel opens
                    // here.
                    if (curentItemSelected != null)
                    {
                        curentItemSelected.OpenInfoPanel();
                    }
                    imageList.position = new Vector3(-1 * itemWidth * curentBlockSelected.scriollIndex, imageList.position.y, imageList.position.z);
                }
            }
            else
            {
                GameManeger.Instance.mainApp.menuController.Message(GameManeger.Instance.GetText(245), Vector3.zero, AlertType.Error);
            }
        }

        public void Close()
        {
            // Hides the panel and closes any open info panel, but keeps curentBlockSelected.
            animator.SetBool("IsOpen", false);
            CloseCurrentInfoPanel(null);
        }

        public void ChangeSelectedItem(SubjectItemView itemView)
        {
            // The previous card is marked unused before the new one is marked; itemView must not
            // be null, since it is used without a check.
            if (curentBlockSelected != null)
            {
                curentBlockSelected.SetUsing(false);
            }
            curentBlockSelected = itemView;
            curentBlockSelected.SetUsing(true);
        }

        public void RemoveSelectedItem()
        {
            if (curentBlockSelected != null)
            {
                curentBlockSelected.SetUsing(false);
                curentBlockSelected = null;
            }
        }

        public void CloseCurrentInfoPanel(SubjectItemView item)
        {

            // Passing the card that is already open leaves it open; any other card, or null,
            // closes the open one. The new card is recorded either way.
            if (curentItemSelected != null && curentItemSelected != item)
            {
                curentItemSelected.CloseInfoPanel();
            }
            curentItemSelected = item;
        }

        #region SetList

        private bool SetBlockList(BlockType blockType, Block inBlock)
        {
            bool hasInList = false;
            // Clearing the old cards and both references first means a rebuild with no match
            // leaves nothing selected.
            Help.Instance.ClearChildObjects(imageList);
            curentBlockSelected = null;
            curentItemSelected = null;

            List<Block> bList = null;
            // Any block type not listed here leaves bList null, and the method returns false.
            switch (blockType)
            {
                case BlockType.Block:
                    bList = GameManeger.Instance.currentProfile.BlockList;
                    break;
                case BlockType.Dron:
                    bList = GameManeger.Instance.currentProfile.DronList;
                    break;
                case BlockType.SideBlockLeft:
                    bList = GameManeger.Instance.currentProfile.SideLeftBlockList;
                    break;
                case BlockType.SideBlockRight:
                    bList = GameManeger.Instance.currentProfile.SideRightBlockList;
                    break;
                case BlockType.DriveBlock:
                    bList = GameManeger.Instance.currentProfile.DriveBlockList;
                    break;
            }

            if (bList != null && bList.Count > 0)
            {
                int iter = 0;
                foreach (Block _block in bList)
                {
                    // Only crafted items with a drawing become cards, and iter counts only those,
                    // so scriollIndex matches the card's place in the list.
                    if (_block.drawing != null && _block.drawing.isCraft)
                    {
                        hasInList = true;
                        // Each card is a scrollItem placed inside its own scrollCell wrapper under
                        // imageList.
                        GameObject scrollItemCell = GameObject.Instantiate(scrollCell, imageList, false);
                        GameObject scrollItemObj = GameObject.Instantiate(scrollItem, scrollItemCell.transform, false);
                        SubjectItemView view = scrollItemObj.GetComponent<SubjectItemView>();
                        view.scriollIndex = iter;

                        // A match needs the same id, tier and type; every other shown block has
                        // isUse set to false, so among shown blocks only matching ones stay in
                        // use.
                        if (inBlock != null && inBlock.id == _block.id && inBlock.tier == _block.tier && inBlock.type == _block.type)
                        {
                            _block.isUse = true;
                            view.SetInfo(_block);
                            curentBlockSelected = view;
                            curentItemSelected = view;
                        }
                        else
                        {
                            _block.isUse = false;
                            view.SetInfo(_block);
                        }
                        ++iter;
                    }
                   
                }
            }

            return hasInList;
        }

        private bool SetShapeList(Shape inShape)
        {

            bool hasInList = false;
            Help.Instance.ClearChildObjects(imageList);
            curentBlockSelected = null;
            curentItemSelected = null;

            int iter = 0;
            List<Shape> bList = GameManeger.Instance.currentProfile.LiteShapeList;
            foreach (Shape _shape in bList)
            {
                if (_shape.drawing != null && _shape.drawing.isCraft)
                {
                    hasInList = true;
                    GameObject scrollItemCell = GameObject.Instantiate(scrollCell, imageList, false);
                    GameObject scrollItemObj = GameObject.Instantiate(scrollItem, scrollItemCell.transform, false);
                    SubjectItemView view = scrollItemObj.GetComponent<SubjectItemView>();
                    view.scriollIndex = iter;

                    // Shapes match on id alone.
                    if (inShape != null && inShape.id == _shape.id)
                    {
                        _shape.isUse = true;
                        view.SetInfo(_shape);
                        curentBlockSelected = view;
                        curentItemSelected = view;
                    }
                    else
                    {
                        _shape.isUse = false;
                        view.SetInfo(_shape);
                    }
                    ++iter;
                }
            }

            return hasInList;
        }

        private bool SetSkinList(Skin inSkin)
        {
            bool hasInList = false;
           

            Help.Instance.ClearChildObjects(imageList);
            curentBlockSelected = null;
            curentItemSelected = null;

            int iter = 0;
            List<Skin> sList = GameManeger.Instance.currentProfile.skinList;
            foreach (Skin skn in sList)
            {
                // Skins are filtered on their own isCraft flag, with no drawing check.
                if (skn.isCraft)
                {
                    hasInList = true;
                    GameObject scrollItemCell = GameObject.Instantiate(scrollCell, imageList, false);
                    GameObject scrollItemObj = GameObject.Instantiate(scrollItem, scrollItemCell.transform, false);
                    SubjectItemView view = scrollItemObj.GetComponent<SubjectItemView>();
                    view.scriollIndex = iter;

                    if (inSkin != null && inSkin.id == skn.id)
                    {
                        skn.isUse = true;
                        view.SetInfo(skn);
                        curentBlockSelected = view;
                    }
                    else
                    {
                        skn.isUse = false;
                        view.SetInfo(skn);
                    }
                    ++iter;
                }
            }
            return hasInList;
        }
        #endregion
    }
}
