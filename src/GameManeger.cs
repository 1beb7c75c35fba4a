/*
 * Holds the game's shared state as a Singleton. Its constructor loads the environment, subject,
 * shape and map definitions, then loads or creates the player profile. It merges those definitions
 * into the profile in a fixed order and saves it. Afterwards it serves lookups over the
 * definitions, name-keyed registries of prefabs, sprites, materials and fonts filled by outside
 * callers, and the localized text table used by SetText. Profile changes are written only through
 * SaveProfile.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Common;
using Game;

public class GameManeger : Singleton<GameManeger>
{
    /// <summary>
    /// Prefab and material names map to indexes into mainApp.appPrefabs and mainApp.appMaterials,
    /// so mainApp must be set before GetAppPrefab or GetAppMaterial is called. Sprites and fonts
    /// are stored directly.
    /// </summary>
    private Dictionary<string, int> appPrefabs = new Dictionary<string, int>();
    private Dictionary<string, Sprite> appSprites = new Dictionary<string, Sprite>();
    private Dictionary<string, int> appMaterialsList = new Dictionary<string, int>();
    private Dictionary<string, Font> appFonts = new Dictionary<string, Font>();

    private readonly string ProfileDataName = "profile";

    /// <summary>
    /// Maps a text id to its entry in the current language; LoadWordBook rebuilds it.
    /// </summary>
    private Dictionary<int, LangText> m_wordbook = new Dictionary<int, LangText>();

    public Profile currentProfile;
    public MainApp mainApp;  
    public bool isObjectsNotClick;

    private Environments m_environments;
    public Environments environments { get { return m_environments; } }

    private Shapes m_shapes;
    public Shapes shapes { get { return m_shapes; } }

    private Subjects m_subjects;
    public Subjects subjects { get { return m_subjects; } }

    private Maps m_maps;
    public Maps maps { get { return m_maps; } }

    /// <summary>
    /// Order matters here. Subjects load before SetStartProfileData, which uses the tier list and
    /// skins. Skins are synced before SyncBlockSet looks them up. The block and shape lists are
    /// rebuilt before SyncBlockSet resolves saved blocks and shapes against them.
    /// </summary>
    public GameManeger()
    {
        m_environments = LoadEnvironments();
        m_subjects = LoadSubjects();
        m_shapes = LoadShapes();
        m_maps = LoadMaps();

        // A null result means there is no saved profile, so a fresh one is built.
        currentProfile = Singleton<IOManeger>.Instance.LoadProfileObject<Profile>(ProfileDataName);
        if (currentProfile == null)
        {
            SetStartProfileData();
        }

        LoadWordBook();
        MapSynchronization();

        SyncSkin();

        BlocksDrawSyncro();
        SyncResourcesList();
        SyncToolsList();
        ShapeDrawSyncro();

        SyncBlockSet();

        // Runs after SyncBlockSet so numa takes its values from the rebuilt current set.
        currentProfile.numa.SetInfo(currentProfile.GetCurrentSet());

        // The synced profile is written back so the saved data matches the current definitions.
        SaveProfile();

        Debug.Log("Run constructor of GameManeger." + Application.persistentDataPath);
    } 

    public TunnelSet GetTunnelSet(int setID)
    {
        // When no id matches, a new empty TunnelSet is returned instead of null.
        TunnelSet set = new TunnelSet();
        foreach(TunnelSet ts in environments.TunnelSetList)
        {
            if(ts.id == setID)
            {
                set = ts;
                break;
            }
        }

        return set;
    }

    public Platform GetPlatform(int id)
    {
        Platform platform = null;
        foreach (Platform pl in environments.PlatformList)
        {
            if(pl.id == id)
            {
                platform = pl;
                break;
            }
        }

        return platform;
    }

    public Drop GetDropByType(DropType type)
    {
        Drop drop = null;
        foreach (Drop dr in subjects.DropList)
        {
            if (dr.type == type)
            {
                // Returns a clone, so callers can change the drop without altering the definition
                // list.
                drop = dr.GetClone();
                break;
            }
        }
        return drop;
    }

    public Resource GetResourceByType(ResourceType type)
    {
        Resource res = null;
        foreach(Resource item in subjects.ResourceList)
        {
            if(item.type == type)
            {
                // Same as drops: the caller gets a clone of the first resource of that type.
                res = item.GetClone();
                break;
            }
        }
        return res;
    }

    public void ClearAllDictionary()
    {
        appPrefabs.Clear();
        appSprites.Clear();
        appMaterialsList.Clear();
        appFonts.Clear();
    }

    /// <summary>
    /// The first registration of a name wins; empty names and repeats are refused and return false.
    /// </summary>
    public bool AddAppPrefab(string prefabName, int index)
    {
        bool result = false;

        if (!string.IsNullOrEmpty(prefabName) && !appPrefabs.ContainsKey(prefabName))
        {            
            appPrefabs.Add(prefabName, index);
            result = true;
        }

        return result;
    }

    public GameObject GetAppPrefab(string prefabName)
    {
        GameObject go = null;
        int index = -1;
        // A null name makes the Dictionary lookup throw ArgumentNullException instead of logging.
        if (appPrefabs.TryGetValue(prefabName, out index))
        {
            go = mainApp.appPrefabs[index];
        }
        else
        {
            // An unknown name is logged and null is returned.
            Singleton<Help>.Instance.AddLogMessage("Failure get app prefab:" + prefabName, GetType().Name, TraceLevel.All);
        }
        return go;
    }

    public bool AddAppSprite(string spriteName, Sprite sprite)
    {
        bool result = false;

        if (sprite != null && !string.IsNullOrEmpty(spriteName) && !appSprites.ContainsKey(spriteName))
        {
            appSprites.Add(spriteName, sprite);
            result = true;
        }

        return result;
    }

    public bool AddAppMaterials(string materialName, int appMaterial)
    {
        bool result = false;

        if (!string.IsNullOrEmpty(materialName) && !appMaterialsList.ContainsKey(materialName))
        {
            appMaterialsList.Add(materialName, appMaterial);
            result = true;
        }

        return result;
    }

    public bool AddAppFont(string fontName, Font appFont)
    {
        bool result = false;

        if (appFont != null && !string.IsNullOrEmpty(fontName) && !appFonts.ContainsKey(fontName))
        {
            appFonts.Add(fontName, appFont);
            result = true;
        }

        return result;
    }

    public Sprite GetAppSprite(string spriteName)
    {
        Sprite sprite = null;

        // TryGetValue leaves sprite null on a miss, so the failure branch only needs to log.
        if (appSprites.TryGetValue(spriteName, out sprite))
        {

        }
        else
        {
            Singleton<Help>.Instance.AddLogMessage("Failure get app sprite:" + spriteName, GetType().Name, TraceLevel.All);
        }
        return sprite;
    }

    public Material GetAppMaterial(string matName)
    {
        Material mat = null;
        int index = -1;
        if (appMaterialsList.TryGetValue(matName, out index))
        {
            mat = mainApp.appMaterials[index];
        }
        else
        {
            Singleton<Help>.Instance.AddLogMessage("Failure get app material:" + matName, GetType().Name, TraceLevel.All);
        }
        return mat;
    }

    /// <summary>
    /// An unknown id blanks the text rather than leaving the old value.
    /// </summary>
    public void SetText(int textID, UnityEngine.UI.Text txtObj)
    {
        if (txtObj != null)
        {
            LangText lt = GetLangText(textID);

            if (lt != null)
            {
                txtObj.text = lt.text;
            }
            else
            {
                txtObj.text = string.Empty;
            }
        }
    }

    public void SetText_Old(int textID, UnityEngine.UI.Text txtObj)
    {
        if (txtObj != null)
        {
            LangText lt = GetLangText(textID);

            if (lt != null)
            {
                Lang l = null;

                txtObj.text = lt.text;
                // The current language object is reused when its id equals the entry's id;
                // otherwise the profile's language list is searched by that id. The font is set
                // only when a language is found.
                if (currentProfile.currentLang.id == lt.id)
                {
                    l = currentProfile.currentLang;
                }
                else
                {
                    l = currentProfile.GetLang(lt.id);
                }

                if (l != null)
                {
                    txtObj.font = l.GetFont();
                }
            }
            else
            {
                txtObj.text = string.Empty;
            }
        }
    }

    public string GetText(int textID)
    {
        string text = string.Empty;

        // An unknown id gives an empty string.
        if (m_wordbook != null && m_wordbook.ContainsKey(textID))
        {
            text = m_wordbook[textID].text;
        }
        
        return text;
    }

    public LangText GetLangText(int textID)
    {
        LangText lt = null;
        if (m_wordbook != null && m_wordbook.ContainsKey(textID))
        {
            lt = m_wordbook[textID];
        }

        return lt;
    }

    public void SetNoObjectClickable(bool isNotClickable)
    {
        isObjectsNotClick = isNotClickable;
    }

    public void SaveProfile()
    {
        Singleton<IOManeger>.Instance.SaveProfileObject(currentProfile, ProfileDataName);
    }

    /// <summary>
    /// The new language must be set before LoadWordBook, which reads its id to pick texts. Fonts
    /// are applied after LoadWordBook has replaced the language list.
    /// </summary>
    public void ChangeLang(int langID)
    {
        currentProfile.currentLang = currentProfile.GetLang(langID);
        LoadWordBook();
        SetLangFonts();
        SaveProfile();
    }

    public void SetLangFonts()
    {
        foreach(Lang lang in currentProfile.LangList)
        {
            lang.SetFont(GetAppFont(lang.fontName));
            // A language whose font name is not registered falls back to the font of language 0.
            if(lang.GetFont() == null)
            {
                lang.SetFont(GetAppFont(currentProfile.GetLang(0).fontName));
            }
        }

        currentProfile.currentLang.SetFont(GetAppFont(currentProfile.currentLang.fontName));
    }

    public List<Enemy> GetEnemyListByType(EnemyType type)
    {
        List<Enemy> enemyList = new List<Enemy>();
        // Returns the environments list itself, not a copy, so changes to it change the loaded
        // data. An unknown type gives a new empty list.
        switch (type)
        {
            case EnemyType.Static:
                enemyList = environments.StaticEnemyList;
                break;
            case EnemyType.Moved:
                enemyList = environments.MovedEnemyList;
                break;
            case EnemyType.Fly:
                enemyList = environments.FlyEnemyList;
                break;
            case EnemyType.Turel:
                enemyList = environments.TurelEnemyList;
                break;
            case EnemyType.Bunker:
                enemyList = environments.BunkerEnemyList;
                break;
            default:
                break;
        }

        return enemyList;
    }

    public Enemy GetEnemyByIdAndType(EnemyType type, int id)
    {
        Enemy enemy = null;

        // An unknown type or id yields null.
        switch (type)
        {
            case EnemyType.Static:
                enemy = GetEnemyByID(environments.StaticEnemyList, id);
                break;
            case EnemyType.Turel:
                enemy = GetEnemyByID(environments.TurelEnemyList, id);
                break;
            case EnemyType.Fly:
                enemy = GetEnemyByID(environments.FlyEnemyList, id);
                break;
            case EnemyType.Moved:
                enemy = GetEnemyByID(environments.MovedEnemyList, id);
                break;
            case EnemyType.Bunker:
                enemy = GetEnemyByID(environments.BunkerEnemyList, id);
                break;
            default:
                break;
        }

        return enemy;
    }

    public EnemyBlockSet GetEnemyBlockSet(int id)
    {
        EnemyBlockSet set = null;

        foreach(EnemyBlockSet item in environments.EnemyBlockSetList)
        {
            if (item.id == id)
            {
                set = item;
                break;
            }
        }

        return set;
    }

    public Block GetEnemyBlockByID(int id)
    {
        Block b = null;
        foreach (Block item in subjects.EnemyBlockList)
        {
            if (item.id == id)
            {
                b = item;
                break;
            }
        }

        return b;
    }

    public Shape GetShapeByID(int id)
    {
        Shape s = null;
        foreach (Shape item in shapes.ShapeList)
        {
            if (item.id == id)
            {
                s = item;
                break;
            }
        }

        return s;
    }
    // Skin
    public Skin GetSkinByID(int id)
    {
        Skin skin = null;
        foreach (Skin item in currentProfile.skinList)
        {
            if (item.id == id)
            {
                skin = item;
                break;
            }
        }

        return skin;
    }

    #region Private block
    /// <summary>
    /// Rebuilds each saved set from the current definitions. Each saved block is resolved by type,
    /// tier and id from the profile's block lists, cloned, and given its saved slot index and skin.
    /// Blocks that no longer resolve are dropped.
    /// </summary>
    public void SyncBlockSet()
    {
        List<BlockSet> tmpList = new List<BlockSet>();
        Block tmpBlock = null;

        // A null or empty list counts as no saved sets, and a default set is created instead.
        if (currentProfile.blockSetList != null && currentProfile.blockSetList.Count > 0)
        {
            BlockSet set;
            foreach (BlockSet item in currentProfile.blockSetList)
            {
                set = new BlockSet();
                set.id = item.id;

                foreach (Block blItem in item.BlockList)
                {
                    tmpBlock = currentProfile.GetBlock(blItem.type, blItem.tier, blItem.id);
                    if (tmpBlock != null)
                    {
                        tmpBlock = tmpBlock.GetClone();
                        tmpBlock.index = blItem.index;
                        tmpBlock.skinID = blItem.skinID;
                        // The skin comes from the profile skin list, so SyncSkin must have run
                        // first.
                        tmpBlock.skin = GetSkinByID(blItem.skinID);
                        set.BlockList.Add(tmpBlock);
                    }
                }

                if (item.shape != null)
                {
                    // The shape is a clone of the profile's lite shape with the same id, so
                    // ShapeDrawSyncro must have filled that list first.
                    set.shape = currentProfile.GetLiteShape(item.shape.id).GetClone();
                }

                tmpList.Add(set);
                // Replacing the profile field does not disturb the foreach, which keeps
                // enumerating the original list object. After the last pass the field holds every
                // rebuilt set.
                currentProfile.blockSetList = null;
                currentProfile.blockSetList = tmpList;
            }
        }
        else
        {
            CreateDefaultSet();
        }
    }

    /// <summary>
    /// A null list yields null.
    /// </summary>
    private Enemy GetEnemyByID(List<Enemy> enemyList, int id)
    {
        Enemy enemy = null;
        if (enemyList != null)
        {
            foreach (Enemy item in enemyList)
            {
                if (item.id == id)
                {
                    enemy = item;
                    break;
                }
            }
        }

        return enemy;
    }
    #endregion

    private Font GetAppFont(string fontName)
    {
        Font font = null;

        // An unknown font name returns null without logging; SetLangFonts relies on that null to
        // pick a fallback.
        if (appFonts.ContainsKey(fontName))
        {
            font = appFonts[fontName];
        }

        return font;
    }

    #region Private section
    /// <summary>
    /// A saved drawing matches only when id, block type and tier all agree.
    /// </summary>
    private Drawing CheckDrawingExist(Drawing inDraw, int tier)
    {
        Drawing result = null;
        if (currentProfile.drawingList.Count > 0)
        {
            foreach (Drawing dr in currentProfile.drawingList)
            {
                if (dr.id == inDraw.id && dr.blockType == inDraw.blockType && dr.tier == tier)
                {
                    result = dr;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Shape drawings match on id alone.
    /// </summary>
    private Drawing CheckShapeDrawingExist(int shapeID)
    {
        Drawing dw = null;
        if (currentProfile.shapeDrawingList.Count > 0)
        {
            foreach (Drawing drw in currentProfile.shapeDrawingList)
            {
                if (drw.id == shapeID)
                {
                    dw = drw;
                    break;
                }
            }
        }

        return dw;
    }

    /// <summary>
    /// Besides testing, a matching profile resource is updated from the definition through SyncRes.
    /// True means no new entry is needed.
    /// </summary>
    private bool CheckResourceExist(Resource inRes, int tier)
    {
        bool isr = false;
        if (currentProfile.ResourceList.Count > 0)
        {
            foreach (Resource r in currentProfile.ResourceList)
            {
                if (r.type == inRes.type && r.tier == tier)
                {
                    r.SyncRes(inRes);
                    isr = true;
                    break;
                }
            }
        }
        return isr;
    }

    /// <summary>
    /// Same as CheckResourceExist, for tools, updating the match through SyncTool.
    /// </summary>
    private bool CheckToolExist(Tool inTool, int tier)
    {
        bool ist = false;
        if (currentProfile.ToolList.Count > 0)
        {
            foreach (Tool t in currentProfile.ToolList)
            {
                if (t.type == inTool.type && t.tier == tier)
                {
                    t.SyncTool(inTool);
                    ist = true;
                    break;
                }
            }
        }
        return ist;
    }

    /// <summary>
    /// Makes one profile block per tier for each definition block, and adds one drawing per
    /// definition block to tmpDrawList. With 3 tiers and 2 definition blocks this adds 6 blocks and
    /// 2 drawings.
    /// </summary>
    private void SyncDrawList(List<Block> blockList, List<Block> profileBlockList, List<Drawing> tmpDrawList)
    {
        Drawing dw;
        Drawing tmpdw;
        Block mb;
        foreach (Block item in blockList)
        {
            dw = new Drawing();
            dw.id = item.id;
            dw.blockType = item.type;

            for (int i = 0; i < subjects.TierList.Count; i++)
            {
                // A saved drawing for this tier replaces dw. The drawing kept for the block is
                // therefore the saved one of the last tier that has one, or the fresh one if no
                // tier has one.
                tmpdw = CheckDrawingExist(dw, subjects.TierList[i].id);
                if (tmpdw != null)
                {
                    tmpdw.SetCurrentLevelCount();
                    dw = tmpdw;
                }

                mb = item.GetClone();                
                mb.SetOriginal();
                mb.tier = subjects.TierList[i].id;
               
                // tmpdw is null for tiers with no saved drawing, so those blocks get a null
                // drawing.
                mb.SetDrawing(tmpdw);

                // The clone's properties are scaled by this tier's percent.
                mb.SetProperties(subjects.TierList[i].percent);

                profileBlockList.Add(mb);
            }
            tmpDrawList.Add(dw);
        }
    }

    private void SyncResourcesList()
    {
        Resource tmpRes;
        foreach (Resource r in subjects.ResourceList)
        {
            for (int i = 0; i < subjects.TierList.Count; i++)
            {
                // Adds a resource for each definition and tier pair not yet in the profile. With 2
                // resources and 3 tiers a new profile gets 6 entries; a loaded profile gets only
                // the missing pairs.
                if (!CheckResourceExist(r, subjects.TierList[i].id))
                {
                    tmpRes = r.GetClone();
                    tmpRes.tier = subjects.TierList[i].id;
                    currentProfile.ResourceList.Add(tmpRes);
                }
            }
        }
    }

    private void SyncToolsList()
    {
        Tool tmpTool;
        foreach (Tool t in subjects.ToolList)
        {
            for (int i = 0; i < subjects.TierList.Count; i++)
            {
                // Missing tool and tier pairs are added as clones with the tier set; existing ones
                // were already updated by SyncTool.
                if (!CheckToolExist(t, subjects.TierList[i].id))
                {
                    tmpTool = t.GetClone();
                    tmpTool.tier = subjects.TierList[i].id;
                    currentProfile.ToolList.Add(tmpTool);
                }
            }
        }
    }

    private void BlocksDrawSyncro()
    {
        if (subjects != null)
        {
            // The block drawing list is rebuilt on every start, while saved drawings are read from
            // drawingList; all five block categories feed the same list.
            currentProfile.blockDrawingList = new List<Drawing>();            
            SyncDrawList(subjects.DriveBlockList, currentProfile.DriveBlockList, currentProfile.blockDrawingList);
            SyncDrawList(subjects.BlockList, currentProfile.BlockList, currentProfile.blockDrawingList);
            SyncDrawList(subjects.SideLeftBlockList, currentProfile.SideLeftBlockList, currentProfile.blockDrawingList);
            SyncDrawList(subjects.SideRightBlockList, currentProfile.SideRightBlockList, currentProfile.blockDrawingList);
            SyncDrawList(subjects.DronList, currentProfile.DronList, currentProfile.blockDrawingList);
        }
    }

    private void ShapeDrawSyncro()
    {
        // Lite shapes are rebuilt from scratch on every start.
        currentProfile.LiteShapeList.Clear();

        if (shapes != null && shapes.ShapeList != null)
        {
            Shape s = null;

            foreach (Shape item in shapes.ShapeList)
            {
                s = item.GetClone();

                Drawing dw = CheckShapeDrawingExist(item.id);

                // Only a saved drawing is attached to the lite shape; a new one is made just to be
                // cloned into shapeDrawingsList.
                if (dw != null)
                {
                    dw.SetCurrentLevelCount();
                    s.drawing = dw;
                }
                else
                {
                    dw = new Drawing();
                    dw.id = item.id;
                    dw.blockType = BlockType.Shape;
                }

                // The drawing's tier is set to the shape's highest tier, whether the drawing is
                // saved or new.
                dw.tier = item.GetMaxTier();

                s.SetOriginal();
                s.SetProperties();

                currentProfile.LiteShapeList.Add(s);

                // An edited copy of this shape in the profile, if there is one, is synced with the
                // definition.
                Shape editShape = currentProfile.GetEditShape(item.id);
                if(editShape != null)
                {
                    editShape.SyncShape(item);
                }

                currentProfile.shapeDrawingsList.Add(dw.GetClone());
            }

        }
    }
    // Skin
    private void SyncSkin()
    {
        Skin sk = null;
        // A definition skin found in the profile is passed the saved skin through SyncProperties.
        // Any other is added as new, not crafted and not in use; the definition object itself is
        // added, not a copy.
        foreach (Skin item in subjects.SkinList)
        {
            sk = GetSkinByID(item.id);
            if (sk != null)
            {
                item.SyncProperties(sk);
            }
            else
            {
                item.isCraft = false;
                item.isNew = true;
                item.isUse = false;
                currentProfile.skinList.Add(item);
            }
        }
    }

    private void SetStartProfileData()
    {
        // Builds a new profile with the default block set, marks the first definition skin as
        // crafted, gives 100 gold, then saves.
        currentProfile = new Profile();
        CreateDefaultSet();

        Skin skin = subjects.SkinList[0];
        if(skin != null)
        {
            skin.isCraft = true;
            currentProfile.skinList.Add(skin);
        }

        currentProfile.gold = 100;
        SaveProfile();
    }

    private void CreateDefaultSet()
    {
        // Each default block gets a crafted drawing at the first tier with count 1. Drive blocks
        // go to slot index 1 and plain blocks to slot 2; other types keep their index.
        List<Block> blocks = subjects.GetDefaultBlocks();
        if (blocks != null && blocks.Count > 0)
        {
            Drawing dr;
            foreach (Block bl in blocks)
            {
                dr = new Drawing();
                dr.id = bl.id;
                dr.blockType = bl.type;
                dr.tier = subjects.TierList[0].id;
                dr.isCraft = true;
                dr.isNew = false;
                dr.isRef = true;
                dr.count = 1;

                currentProfile.drawingList.Add(dr);

                switch (bl.type)
                {
                    case BlockType.DriveBlock:
                        bl.index = 1;
                        break;
                    case BlockType.Dron:
                        break;
                    case BlockType.SideBlockLeft:
                        break;
                    case BlockType.SideBlockRight:
                        break;
                    case BlockType.Block:
                        bl.index = 2;
                        break;
                    default:
                        break;
                }

                bl.drawing = dr;
                bl.tier = subjects.TierList[0].id;
            }

            currentProfile.CreateFirstSet(blocks);
        }
    }

    private void MapSynchronization()
    {
        // With saved maps, open flags are copied from the saved maps and levels onto the loaded
        // definitions.
        if (currentProfile.maps != null)
        {
            Map spMap = null;
            Level spLevel = null;

            foreach (Map map in maps.MapList)
            {
                spMap = currentProfile.maps.GetMap(map.id);
                if(spMap != null)
                {
                    map.isOpen = spMap.isOpen;
                    foreach (Level lev in map.Levels)
                    {
                        spLevel = spMap.GetLevel(lev.id);
                        if(spLevel != null)
                        {
                            lev.isOpen = spLevel.isOpen;
                        }
                    }
                }
            }
            // The current map and level are resolved from the saved ids against the loaded
            // definitions.
            currentProfile.currentMap = maps.GetMap(currentProfile.currentMapID);
            currentProfile.currentLevel = currentProfile.currentMap.GetLevel(currentProfile.currentLevelID);
        }
        else
        {
            // A profile without maps starts at map 0, level 0. Both are opened, the profile stores
            // a clone of the map plus a minimal clone of the level, and the profile is saved.
            currentProfile.currentMapID = 0;
            currentProfile.currentLevelID = 0;
            currentProfile.maps = new Maps();
            currentProfile.currentMap = maps.GetMap(0);
            currentProfile.currentMap.isOpen = true;
            currentProfile.maps.MapList.Add(currentProfile.currentMap.GetClone());
            currentProfile.currentLevel = currentProfile.currentMap.GetLevel(0);
            currentProfile.currentLevel.isOpen = true;
            currentProfile.maps.MapList[0].Levels.Add(currentProfile.currentLevel.GetMinClone());
            SaveProfile();
        }
    }

    private void LoadWordBook()
    {
        Wordbook wordBook = Singleton<IOManeger>.Instance.LoadGameObject<Wordbook>("WordBook");

        if (wordBook != null)
        {
            // The previous language id is kept across the reload and defaults to 0 when none is
            // set.
            int currentLangID = 0;
            if (currentProfile.currentLang != null)
            {
                currentLangID = currentProfile.currentLang.id;
            }

            currentProfile.LangList.Clear();
            currentProfile.currentLang = null;

            // The profile's language list is replaced by the wordbook's, so currentLang is
            // resolved again by id from the new list.
            currentProfile.LangList = wordBook.LangList;

            currentProfile.currentLang = currentProfile.GetLang(currentLangID);

            m_wordbook.Clear();

            foreach (WordText item in wordBook.textList)
            {
                // Each text is stored in the current language only, so switching languages needs
                // this reload. Dictionary.Add throws on a repeated text id.
                m_wordbook.Add(item.id, item.GetTextLang(currentProfile.currentLang.id));
            }
        }
    }

    /// <summary>
    /// These loaders read named data through IOManeger; the constructor calls them before it
    /// touches the profile.
    /// </summary>
    private Environments LoadEnvironments()
    {
        return Singleton<IOManeger>.Instance.LoadGameObject<Environments>("Environments");
    }

    private Subjects LoadSubjects()
    {
        return Singleton<IOManeger>.Instance.LoadGameObject<Subjects>("Subjects");
    }

    private Shapes LoadShapes()
    {
        return Singleton<IOManeger>.Instance.LoadGameObject<Shapes>("Shapes");
    }

    private Maps LoadMaps()
    {
        return Singleton<IOManeger>.Instance.LoadGameObject<Maps>("Maps");
    }
    #endregion
}
