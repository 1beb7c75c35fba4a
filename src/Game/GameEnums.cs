/*
 * Shared enumerations for actor and block states, for block, drone, enemy, level, menu, resource
 * and item kinds, and for word-book text ids. Apart from TextLabel and ShapePropertyLabel, each
 * enum starts with None. None gets the value 0, so it is the default of any unset field of that
 * enum type. Other members are numbered in declaration order, so inserting a member shifts the
 * values of every member after it.
 */
using UnityEngine;

namespace Game
{
    public enum ActorState
    {
        None,
        Move,
        Attack,
        Jump,
        Stand,
        Down,
        Travel,
        View,
        Search,
        Up,
        Wait,
        Open
    }

    public enum BlockAction
    {
        None,
        Idle,
        Active,
        Search,
        Return
    }



    public enum BlockPointType
    {
        None,
        Bottom,
        Top,
        Center
    }

    public enum BlockState
    {
        None,
        InJump,
        InStay,
        InView,
        InRun,
        InStart,
        InFinish,
        InIdle,
        InTravel,
        InAttack,
        InUp

    }

    /// <summary>
    /// Profile.GetBlock maps DriveBlock, Block, SideBlockLeft, SideBlockRight and Dron to its five
    /// runtime block lists; Enemy, Shape and None find no block there.
    /// </summary>
    public enum BlockType
    {
        None,
        DriveBlock,
        Block,
        SideBlockLeft,
        SideBlockRight,
        Dron,
        Enemy,
        Shape
    }

    public enum ContentDrawType
    {
        None,
        Block,
        Shape,
        Tool,
        Skin
    }

    public enum CraftType
    {
        None,
        Block,
        Shape,
        Tool
    }

    public enum DamageType
    {
        None,
        Critical,
        Normal,
        Enemy,
        Plus,
        Minus
    }

    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public enum DronState
    {
        None,
        Active,
        MoveTo,
        MoveBack
    }

    public enum DronType
    {
        None,
        Collector,
        Attack,
        Repair,
        Cargo
    }

    /// <summary>
    /// By declaration order the values run None 0, ShapeDrawing 1, BlockDriwing 2 and Gold 3.
    /// </summary>
    public enum DropType
    {
        None,
        ShapeDrawing,
        BlockDriwing,
        Gold,
    }

    public enum EnemyType
    {
        None,
        Turel,
        Static,
        Fly,
        Moved,
        Bunker
    }

    public enum LevelType
    {
        None,
        Home,
        Resource,
        Attack,
        Dange,
        Sprint
    }

    public enum MenuType
    {
        None,
        Camping,
        Sprint,
        Store,
        Settings,
        Test,
        Shape,
        TestLevel,
        About,
        Market,
        Help,
        Gold
    }

    public enum PlatformOrientation
    {
        None,
        Center,
        Left,
        Right
    }

    public enum PlatformType
    {
        None,
        Block
    }

    /// <summary>
    /// Legendary is declared before Epic, so Legendary is 2 and Epic is 3; any comparison by
    /// numeric value follows this order, not the names.
    /// </summary>
    public enum QualityType
    {
        None,
        Normal,
        Legendary,
        Epic
    }

    public enum ResourceType
    {
        None,
        Kib,
        Silenn,
        Piramid,
        Paralelepip,
        Kristal,
        Gold
    }

    public enum SubjectType
    {
        None,
        Block,
        Drawing,
        Drop,
        Resource,
        Shape,
        Skin,
        Tool
    }

    public enum ToolType
    {
        None,
        Normal,
        Epic
    }

    public enum ViewType
    {
        None,
        WorkShopView,
        DrawingView
    }

    /// <summary>
    /// Word-book ids of the panels' fixed texts.
    /// </summary>
    public enum TextLabel
    {
        /// <summary>
        /// Each value is explicit and the values are widely spaced, so each member stays tied to
        /// its id whatever the member order; a new label needs its own id.
        /// </summary>
        count = 74,
        tier = 157,
        obtain = 171,
        up = 172,
        level = 178,
        tools = 247,
        map = 248,
        marketLink = 800,
        main_game = 801,
        prologue_2 = 802,
        game_paused = 803,
        game_paused_desc = 804,
        to_camping = 805,
        rep = 806,
        choose_the_tunnel = 807,
        level_up = 808,
        drawing_up_block = 809,
        up_block = 810,
        obtain_need = 811
    }

    /// <summary>
    /// Word-book ids of the property names shown beside a block's or shape's values.
    /// </summary>
    public enum ShapePropertyLabel
    {
        /// <summary>
        /// These ids are also explicit, so the order of the members has no effect on their values.
        /// </summary>
        health = 153,
        defence = 154,
        carrying = 155,
        fireDamage = 159,
        luck_percent = 174
    }
}
