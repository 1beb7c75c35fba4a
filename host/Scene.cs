// The host's scene loader: does what Unity's scene and prefab files would. It creates a scene's root components and
// fills their serialized fields with new objects (a game component type the scene already holds is that object;
// Unity components are new children; arrays get one element; plain values keep their defaults), builds the prefabs
// the code instantiates, and registers one blank prefab, sprite, material and font per name the data uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene by hand. Load makes the listed root components under an inactive root
    /// object. Fill walks each component's inspector fields and gives each empty one a value
    /// through ValueFor and One, recursing into every game component it creates. The root is
    /// switched on only after the set values are written. A scope dictionary maps each game
    /// component type to the one object that fields of that type share, and the tables above name
    /// the exceptions: own objects, prefabs, parts, element lists, preset values and fields left
    /// empty.
    /// </summary>
    public static class Scene
    {
        /// <summary>Each scene's root components; fields left unset in that scene ("Scene:Type.field") or on the object of
        /// that name (the test scene's enemy whose state OnChange sets has no block points).</summary>
        static readonly Dictionary<string, Type[]> Roots = new Dictionary<string, Type[]>
        {
            { "Main", new[] { typeof(Game.MainApp), typeof(Game.Test_Script), typeof(FPSViewer), typeof(EmitPlayAudio), typeof(Game.ButtonView) } },
            { "Logo", new[] { typeof(Game.LogoPanelView), typeof(Game.MainApp) } },
            { "Utility", new[] { typeof(Utility) } },
            { "UtilityShapeBuilder", new[] { typeof(UtilityShapeBuilder) } },
            { "ShapePanelView", new[] { typeof(ShapePanelView), typeof(UtilityShapeBuilder) } },
        };

        /// <summary>
        /// Keys are "Scene:Type.field" for one scene, or "object:Type.field" for one object, where
        /// object is the name given by the field that made it. Fill checks both forms with the
        /// declaring class's short name, and a listed field keeps its default.
        /// </summary>
        static readonly HashSet<string> Unset = new HashSet<string>
        {
            "Logo:MainApp.menuController", "Logo:MainApp.gameController", "Logo:MainApp.tunnelController",
            "enemyView:EnemyView.blockPoints",
        };

        /// <summary>Fields (in Own) that only the named holders fill, the others leave empty (a panel's own gold button).</summary>
        static readonly Dictionary<string, string[]> OwnOn = new Dictionary<string, string[]>
        {
            { "PanelView.goldView", new[] { "HomePanelView", "DrawingPanelView", "ResourcePanelView", "WorkshopPanelView" } },
        };

        /// <summary>Components the scene holds on a child of a holder that no field names (a background whose tap closes
        /// its panel); their fields of the holder's type point at the holder.</summary>
        static readonly Dictionary<string, Type> Children = new Dictionary<string, Type>
        {
            { "SettingPanelView", typeof(Game.BGView) },
            { "AboutPanelView", typeof(Game.BGView) },
            { "StorePanelView", typeof(Game.BGView) },
            { "HelpPanelView", typeof(Game.BGView) },
            { "StatisticPanelView", typeof(Game.BGView) },
            { "HomePanelView", typeof(Game.NoTouchPanelView) },
        };

        /// <summary>The prefabs: GameObject (or Transform) fields that the code instantiates, and the component each holds.</summary>
        static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
        {
            { "BlockPanelView.propertyPrefab", typeof(Game.PropertyView) },
            { "CargoSliderView.resItemPrefab", typeof(Game.ResourceItemView) },
            { "CraftPanelView.craftGoldPrefab", typeof(Game.CraftResCountView) },
            { "CraftPanelView.craftResPrefab", typeof(Game.CraftResCountView) },
            { "CraftPanelView.craftToolPrefab", typeof(Game.CraftResCountView) },
            { "DrawingPanelView.headerPrefab", typeof(Game.SetTextValue) },
            { "DrawingPanelView.scrollCell", null },
            { "DrawingPanelView.scrollItem", typeof(Game.DrawingItemView) },
            { "DrawingPanelView.scrollEpicItem", typeof(Game.DrawingItemView) },
            { "DrawingPanelView.scrollToolItem", typeof(Game.ToolItemView) },
            { "DrawingPanelView.shapeScrollItem", typeof(Game.ShapeItemView) },
            { "DrawingPanelView.scrollResItem", typeof(Game.ResItemView) },
            { "DrawingPanelView.scrollSkinItem", typeof(Game.SkinItemView) },
            { "DronView.deathEffects", null },
            { "DropView.dropCountPrefab", typeof(Game.DropCountView) },
            { "EnemyView.damagePanel", typeof(Game.DamagePanelView) },
            { "NumaView.damagePanel", typeof(Game.DamagePanelView) },
            { "FinishTunnelPanelView.drawingItemPref", typeof(Game.EmptyDrawingItemView) },
            { "FinishTunnelPanelView.resCountPref", typeof(Game.ResourceItemCountView) },
            { "GameController.shell", typeof(Game.ShellView) },
            { "GameController.partPrefabs", typeof(Game.ShapePartView) },
            { "HelpPanelView.helpItem", typeof(Game.HelpItemView) },
            { "LevelUpPanelView.propertyPrefab", typeof(Game.PropertyView) },
            { "MapAreaView.levelPrefab", typeof(Game.MapLevelView) },
            { "MapAreaView.linePrefab", typeof(Game.MapLineView) },
            { "MapLineView.platformPrefab", null },
            { "MenuController.floatMessagePrefab", typeof(Game.FloatMessagePanelView) },
            { "PromoAreaView.shapeObj", typeof(Game.ShapeExplossionView) },
            { "PromoAreaView.explossionEffect", null },
            { "ShapeExplossionView.explossionEffect", null },
            { "ResView.clickPrefabEffect", null },
            { "ResView.linePrefabEffect", null },
            { "ResView.pointPrefabEffect", null },
            { "ResView.dropCountPrefab", typeof(Game.DropCountView) },
            { "ShapeDrawPanelView.propertyPrefab", typeof(Game.PropertyView) },
            { "ShapeDrawPanelView.toolCountPrefab", typeof(Game.CraftResCountView) },
            { "Game.ShapePanelView.shapeToolPrefab", typeof(Game.CraftResCountView) },
            { "ShapePartView.effectObj", null },
            { "StorePanelView.storeHeaderPrefab", typeof(UnityEngine.UI.Text) },
            { "StorePanelView.storeItemPrefab", typeof(Game.StoreItemView) },
            { "SubjectItemView.propertyPrefab", typeof(Game.PropertyView) },
            { "SubjectSelectorView.scrollCell", null },
            { "SubjectSelectorView.scrollItem", typeof(Game.SubjectItemView) },
            { "ToolInfoPanelView.resCountPrefab", typeof(Game.ResourceItemView) },
            { "ToolPanelView.resCountPrefab", typeof(Game.ResourceItemView) },
            { "TunnelPanelView.dropCounterViewPrefab", typeof(Game.DropItemCountView) },
            { "TunnelView.finishSprintLevelEffect", null },
            { "TunnelView.platformPrefab", typeof(Game.PlatformView) },
            { "TunnelView.pointPrefab", typeof(Game.SpawnPointView) },
            { "TunnelView.startPlatformPrefab", typeof(Game.FinishPlatformView) },
            { "TunnelView.finishPlatformPrefab", typeof(Game.FinishPlatformView) },
            { "WorkshopPanelView.propertyPrefab", typeof(Game.PropertyView) },
            { "UtilityShapeBuilder.partPrefab", typeof(UtilPartView) },
        };

        /// <summary>GameObject fields of the scene whose component the code asks for.</summary>
        static readonly Dictionary<string, Type> Parts = new Dictionary<string, Type>
        {
            { "BlockAreaView.buyEffectObject", typeof(ParticleSystem) },
            { "CraftMachineView.effectObj", typeof(ParticleSystem) },
            { "CraftMachineView.sparkEffects", typeof(EmitPlayAudio) },
            { "FinishAreaView.drawingEffectObject", typeof(ParticleSystem) },
            { "FinishAreaView.headerEffectObject", typeof(ParticleSystem) },
            { "GameOverAreaView.drawingEffectObject", typeof(ParticleSystem) },
            { "LevelUpAreaView.drawingEffectObject", typeof(ParticleSystem) },
            { "LevelUpAreaView.headerEffectObject", typeof(ParticleSystem) },
            { "DriveBlockView.mazzless", typeof(ParticleSystem) },
            { "BlockPointView.pointEffect", typeof(EmitPlayAudio) },
            { "DirectionButton.arrowObject", typeof(MeshRenderer) },
            { "FinishPlatformView.arrowObject", typeof(MeshRenderer) },
            { "ResView.mesh", typeof(MeshRenderer) },
            { "ShapePartView.tirMesh", typeof(MeshRenderer) },
            { "ShellView.mesh", typeof(MeshRenderer) },
            { "TilePlatformView.mesh", typeof(MeshRenderer) },
            { "WorkPointView.blockObj", typeof(MeshRenderer) },
            { "PromoAreaView.jampBlock", typeof(Animation) },
            { "TierView.meshObject", typeof(MeshRenderer) },
            { "ResourceView.portalHome", typeof(Game.HomePortal) },
        };

        /// <summary>Transform fields that are a scroll view's content: the code shows and hides their parent, the scroll view.</summary>
        static readonly HashSet<string> Scrolls = new HashSet<string>
        {
            "DrawingPanelView.blockContent", "DrawingPanelView.shapeContent", "DrawingPanelView.resContent", "DrawingPanelView.skinContent",
        };

        /// <summary>The component of each prefab that the data names (the prefab field of its entries).</summary>
        static readonly Dictionary<string, Type> DataPrefabs = new Dictionary<string, Type>
        {
            { "block_drive_1", typeof(Game.DriveBlockView) },
            { "block_cannon_1", typeof(Game.CenterBlockView) },
            { "block_machinegun_1", typeof(Game.CenterBlockView) },
            { "block_side_left_1", typeof(Game.SideBlockView) },
            { "block_side_right_1", typeof(Game.SideBlockView) },
            { "dron_collector_1", typeof(Game.DronView) },
            { "enemy_block_turret_1", typeof(Game.TurretBlockView) },
            { "enemy_block_fly_1", typeof(Game.FlyBlockView) },
            { "enemy_block_bunker_1", typeof(Game.BunkerBlockView) },
            { "enemy_static_1", typeof(Game.StaticEnemyView) },
            { "enemy_turel_1", typeof(Game.TurretEnemyView) },
            { "enemy_fly_1", typeof(Game.FlyEnemyView) },
            { "enemy_moved_1", typeof(Game.MoveEnemyView) },
            { "enemy_bunker_1", typeof(Game.BunkerEnemyView) },
            { "res_kib", typeof(Game.ResView) },
            { "res_silenn", typeof(Game.ResView) },
            { "res_piramid", typeof(Game.ResView) },
            { "tool_normal", typeof(Game.ToolView) },
            { "drop_gold", typeof(Game.DropView) },
            { "drop_block_drawing", typeof(Game.DropView) },
            { "drop_shape_drawing", typeof(Game.DropView) },
            { "skin_standard", typeof(MeshRenderer) },
            { "skin_red", typeof(MeshRenderer) },
            { "tile_1", typeof(Game.TilePlatformView) },
            { "tile_2", typeof(Game.TilePlatformView) },
            { "tile_dange_1", typeof(Game.TilePlatformView) },
            { "bordure_1", typeof(Game.TilePlatformView) },
            { "bordure_dange_1", typeof(Game.TilePlatformView) },
            { "tunnel_enter_1", typeof(Game.ExitView) },
        };

        /// <summary>Objects that physics finds (Raycast, OverlapSphere, triggers): a Collider beside the component of that
        /// type, and the object's tag and layer (8 the vehicle, 9 enemies, 10 drops; the finish platform sets 12 itself).</summary>
        static readonly List<Tuple<Type, string, int>> Bodies = new List<Tuple<Type, string, int>>
        {
            Tuple.Create(typeof(Game.NumaView), "Untagged", 8),
            Tuple.Create(typeof(Game.EnemyView), "enemy", 9),
            Tuple.Create(typeof(Game.DropView), "drop", 10),
            Tuple.Create(typeof(Game.TilePlatformView), "Untagged", 0),
        };

        /// <summary>The vehicle's slots 1-7 (GameController.GetBlockTypeByIndex): drive, two blocks, two side blocks, two drones.</summary>
        static readonly string[] Slots = Enumerable.Range(1, 7).Select(i => "index " + i).ToArray();

        /// <summary>Arrays of the scene with more than one element: each element's inspector value ("member value"); each is its own object.</summary>
        static readonly Dictionary<string, string[]> Elements = new Dictionary<string, string[]>
        {
            { "LevelView.dirButtonList", new[] { "direction Left", "direction Right", "direction Up", "direction Down" } },
            { "SignPostView.pointerList", new[] { "direction Left", "direction Right", "direction Up", "direction Down" } },
            { "LevelView.numaPoints", new[] { "localPosition 0,0,0", "localPosition 0,0,4" } },
            { "NumaView.blockPoints", Slots },
            { "WorkshopView.workPointArray", Slots },
        };

        /// <summary>The inspector values of the scene and its prefabs that the jobs need (the rest keep their defaults);
        /// "object:Type.field" is the value on the object of that name alone (a prefab is named by its field).</summary>
        static readonly Dictionary<string, Func<object>> Values = new Dictionary<string, Func<object>>
        {
            { "GameController.tierColors", () => new[] { Color.white, Color.white, Color.blue, Color.red, Color.black } },
            { "GameController.tierMaterial", () => Enumerable.Range(0, 5).Select(i => new Material { name = "tier_" + i }).ToArray() },
            { "TravelTrack.enemyType", () => Game.EnemyType.Moved },
            { "BlockPointView.type", () => Game.BlockPointType.Center },
            { "NumaView.platformMask", () => (LayerMask)(1 | 1 << 12) },
            { "finishPlatformPrefab:FinishPlatformView.layerMask", () => 12 },
            { "PlatformView.tileWidth", () => 1f },
            { "PlatformView.tileHeight", () => 1f },
            { "FinishPlatformView.tileWidth", () => 1f },
            { "FinishPlatformView.tileHeight", () => 1f },
            { "CenterBlockView.targetMask", () => (LayerMask)(1 << 9) },
            { "SideBlockView.targetMask", () => (LayerMask)(1 << 9) },
            { "DronView.targetMask", () => (LayerMask)(1 << 10) },
            { "DronView.dronType", () => Game.DronType.Collector },
            { "TurretBlockView.targetMask", () => (LayerMask)(1 << 8) },
            { "FlyBlockView.targetMask", () => (LayerMask)(1 << 8) },
            { "BunkerBlockView.targetMask", () => (LayerMask)(1 << 8) },
            { "EnemyView.targetMask", () => (LayerMask)(1 << 8) },
            { "ShapePartView.tier", () => 1 },
        };

        /// <summary>Components that a game component's object holds beside it (the code GetComponent()s them; the shape
        /// tool's part is a shape part too, which ShapePanelView saves).</summary>
        static readonly Dictionary<Type, Type> Beside = new Dictionary<Type, Type>
        {
            { typeof(Game.SubjectSelectorView), typeof(Animator) },
            { typeof(Game.NumaView), typeof(Animator) },
            { typeof(UtilPartView), typeof(Game.ShapePartView) },
        };

        /// <summary>Fields that hold their own object in the scene, though another field holds one of the same type.</summary>
        static readonly HashSet<string> Own = new HashSet<string>
        {
            "NumaInfoPanelView.healthView", "NumaInfoPanelView.definitionView", "NumaInfoPanelView.cargoView", "NumaInfoPanelView.speedView",
            "PanelView.goldView",
            "DrawingPanelView.blockTabButton", "DrawingPanelView.shapeTabButton", "DrawingPanelView.resTabButton", "DrawingPanelView.skinTabButton",
            "TunnelPanelView.healtSlider", "TunnelPanelView.defSlider", "EnemyView.blockPoints",
            "DrawingItemView.countSlider", "ShapeItemView.countSlider", "EmptyDrawingItemView.countSlider",
            "BlockPanelView.goldLevelCount", "BlockPanelView.levelSlider", "BlockPanelView.toolCraftCount", "BlockPanelView.goldCraftCount",
            "SkinPanelView.goldLevelCount", "ToolPanelView.toolCraftCount", "ToolPanelView.goldCraftCount", "ToolInfoPanelView.toolCraftCount",
            "ShapeDrawPanelView.goldLevelCount", "ShapeDrawPanelView.levelSlider", "ShapeDrawPanelView.toolCraftCount",
            "Test_Script.enemyView", "Test_Script.enemyView2", "Test_Script.enemyView3",
        };

        /// <summary>Types whose objects the scene keeps hidden until the code opens them (held by an mvc.Model).</summary>
        static bool StartsHidden(Component c, FieldInfo holder)
        {
            // Only a PanelView or AreaView held by a field declared on an mvc.Model subclass
            // starts inactive. The same types held by other fields, or made as roots with no
            // holder field, start active.
            return holder != null && typeof(mvc.Model).IsAssignableFrom(holder.DeclaringType)
                && (c is Game.PanelView || c is Game.AreaView);
        }

        /// <summary>
        /// The current scene's top object. It is null before the first Load and is destroyed with
        /// its whole tree when the next scene loads.
        /// </summary>
        public static GameObject Root { get; private set; }
        /// <summary>
        /// The loaded scene's name, as Screen prints it and as the Scene: keys in Unset are matched
        /// against.
        /// </summary>
        public static string Name { get; private set; }
        /// <summary>
        /// The inactive holder for every prefab made while this scene loaded, MainApp's data
        /// prefabs included; it is destroyed together with the scene.
        /// </summary>
        static GameObject s_prefabs;
        /// <summary>
        /// The scene scope: the one component of each game type that fields of that type share,
        /// added to as components are made. Each prefab starts from a copy of it.
        /// </summary>
        static Dictionary<Type, Component> s_scene;

        /// <summary>Destroys the current scene and loads the named one, as SceneManager would; the set commands are
        /// inspector values, in place before the scene wakes.</summary>
        public static void Load(string name, List<string[]> sets)
        {
            Type[] roots;
            if (!Roots.TryGetValue(name, out roots))
            {
                // An unknown name is refused before anything is destroyed, so the current scene
                // stays loaded.
                throw new ArgumentException("No scene " + name + "; scenes: " + string.Join(", ", Roots.Keys));
            }
            if (Root != null)
            {
                // The old scene and its prefabs are removed with DestroyNow before any new object
                // is made.
                StandIn.DestroyNow(Root);
                StandIn.DestroyNow(s_prefabs);
            }
            Name = name;
            s_scene = new Dictionary<Type, Component>();
            s_prefabs = new GameObject("Prefabs");
            s_prefabs.SetActive(false);
            Root = new GameObject(name);
            // The root stays inactive while the scene is built, so no component becomes active
            // before all fields are filled and the set values are written.
            Root.SetActive(false);
            foreach (Type t in roots)
            {
                GameObject go = new GameObject(t.Name);
                go.transform.SetParent(Root.transform, false);
                Component c = go.AddComponent(t);
                // A root is entered in the scope before its fields are filled, so fields below it
                // that ask for its type point back to it instead of making a second one.
                s_scene[t] = c;
                Fill(c, s_scene);
            }
            // Each set is "set", a key, then value words; the value words are joined with spaces,
            // so a value may contain spaces.
            foreach (string[] set in sets)
            {
                Set(set[1], string.Join(" ", set.Skip(2)));
            }
            Root.SetActive(true);
        }

        /// <summary>
        /// The type part is lazy and may contain dots, and the last word is the member:
        /// levelSlider.value gives object or type levelSlider and member value, while
        /// Slider[1].value gives the second Slider.
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex FieldKey = new System.Text.RegularExpressions.Regex(@"^([\w.]+?)(?:\[(\d+)\])?\.(\w+)$");

        /// <summary>
        /// set Type.field value: on every object of that type (scene and prefabs), or on the N-th with Type[N]. With an
        /// object's name instead of a type (e.g. a slider's field name), the member of that object's widget: as the
        /// player drags a slider, ticks a toggle, types in a field or picks from a list.
        /// </summary>
        public static void Set(string key, string text)
        {
            System.Text.RegularExpressions.Match m = FieldKey.Match(key);
            if (!m.Success)
            {
                throw new ArgumentException("set takes Type.field value");
            }
            string member = m.Groups[3].Value;
            // First it tries every component in StandIn.Objects, active or not and prefabs
            // included, whose class name or full name matches. If no type matches, it takes the
            // active objects of that name, each giving its first component that has a field or
            // property named by the member, such as the Slider on an object named levelSlider.
            List<Component> all = StandIn.Objects.SelectMany(go => go.GetComponents<Component>())
                .Where(c => Program.IsA(c, m.Groups[1].Value)).ToList();
            if (all.Count == 0)
            {
                all = StandIn.Objects.Where(go => go.activeInHierarchy && go.name == m.Groups[1].Value)
                    .Select(go => go.GetComponents<Component>().FirstOrDefault(c => Member(c, member) != null)).Where(c => c != null).ToList();
            }
            if (m.Groups[2].Success)
            {
                // [N] counts zero-based over the whole match list, so when the match is by type it
                // can pick an inactive object or a prefab.
                all = all.Skip(int.Parse(m.Groups[2].Value)).Take(1).ToList();
            }
            if (all.Count == 0)
            {
                // Nothing matched, or N was past the end of the matches.
                throw new ArgumentException("No " + key + " in the scene");
            }
            foreach (Component c in all)
            {
                SetMember(c, member, text);
            }
        }

        static void SetMember(Component c, string member, string text)
        {
            // Member looks for a field first, then a property, so a field wins when both have the
            // name. A missing member, or text that Program.Convert can't read, throws with the
            // type, member and text.
            MemberInfo mi = Member(c, member);
            Type type = mi is FieldInfo ? ((FieldInfo)mi).FieldType : mi is PropertyInfo ? ((PropertyInfo)mi).PropertyType : null;
            object value;
            if (type == null || !Program.Convert(text, type, out value))
            {
                throw new ArgumentException("Can't set " + c.GetType().Name + "." + member + " to " + text);
            }
            if (mi is FieldInfo)
            {
                ((FieldInfo)mi).SetValue(c, value);
            }
            else
            {
                ((PropertyInfo)mi).SetValue(c, value);
            }
        }

        /// <summary>
        /// Public and non-public instance members of the runtime type are searched. GetField with
        /// these flags does not return private fields declared on base classes.
        /// </summary>
        static MemberInfo Member(Component c, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (MemberInfo)c.GetType().GetField(name, flags) ?? c.GetType().GetProperty(name, flags);
        }

        /// <summary>
        /// Fills one component as its scene file would. It adds a companion component from Beside,
        /// then a collider, tag and layer from Bodies, then preset Values, then every empty
        /// inspector field. It walks from the component's class up through each game base class, so
        /// each field is keyed by the class that declares it.
        /// </summary>
        static void Fill(Component c, Dictionary<Type, Component> scope)
        {
            Type beside;
            // The companion is added only when the object lacks one. A game companion is filled
            // too, e.g. the ShapePartView beside a UtilPartView.
            if (Beside.TryGetValue(c.GetType(), out beside) && c.gameObject.GetComponent(beside) == null)
            {
                Component b = c.gameObject.AddComponent(beside);
                if (beside.Assembly != typeof(MonoBehaviour).Assembly)
                {
                    Fill(b, scope);
                }
            }
            // Example: an EnemyView, or any subclass of it, gets a Collider, the tag enemy and
            // layer 9, the layer that the 1 << 9 target masks in Values select.
            foreach (Tuple<Type, string, int> body in Bodies.Where(b => b.Item1.IsInstanceOfType(c)))
            {
                c.gameObject.AddComponent<Collider>();
                c.gameObject.tag = body.Item2;
                c.gameObject.layer = body.Item3;
            }
            // The walk stops at the first class from the engine's assembly, such as MonoBehaviour;
            // fields of engine classes are not filled.
            for (Type type = c.GetType(); type != null && type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
            {
                // Preset values go in before the field loop, which then finds those fields set and
                // leaves them alone. A key with an object name applies to that object alone: only
                // the prefab named finishPlatformPrefab gets layerMask 12, not
                // startPlatformPrefab, though both hold a FinishPlatformView.
                foreach (KeyValuePair<string, Func<object>> v in Values.Where(v => v.Key.StartsWith(type.Name + ".") || v.Key.StartsWith(c.name + ":" + type.Name + ".")))
                {
                    // The field is found by the key's last word through GetField with default
                    // flags, which finds public fields only.
                    type.GetField(v.Key.Substring(v.Key.LastIndexOf('.') + 1)).SetValue(c, v.Value());
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only inspector fields are filled; the Unset test uses both this scene's name
                    // and this object's name.
                    if (!IsInspectorField(f) || Unset.Contains(Name + ":" + type.Name + "." + f.Name) || Unset.Contains(c.name + ":" + type.Name + "." + f.Name))
                    {
                        continue;
                    }
                    string[] holders;
                    // OwnOn fields are always written, even when already set. Listed holders get a
                    // new object of their own, and any other holder gets null. Example: a
                    // HomePanelView gets its own goldView child, while a SettingPanelView's
                    // goldView is null.
                    if (OwnOn.TryGetValue(type.Name + "." + f.Name, out holders))
                    {
                        f.SetValue(c, holders.Contains(c.GetType().Name) ? One(c, f.FieldType, f, KeyFor(type, f.Name), scope, f.Name) : null);
                        continue;
                    }
                    object current = f.GetValue(c);
                    // A field that already holds an object or a non-empty array keeps it, so
                    // values set by Values, by the Children step in One or by a field initializer
                    // are not replaced. An empty array counts as unset.
                    if (current != null && !(current is Array && ((Array)current).Length == 0))
                    {
                        continue;
                    }
                    object value = ValueFor(c, type, f, scope);
                    // A null from ValueFor, as for strings and numbers, keeps the field's default.
                    if (value != null)
                    {
                        f.SetValue(c, value);
                    }
                }
            }
        }

        /// <summary>
        /// Inspector fields are public or marked SerializeField; static, readonly, NonSerialized
        /// and HideInInspector fields are left out.
        /// </summary>
        static bool IsInspectorField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object ValueFor(Component owner, Type declaring, FieldInfo f, Dictionary<Type, Component> scope)
        {
            Type t = f.FieldType;
            // MainApp's asset arrays are declared on mvc.BaseApplication and come from the game
            // data through AppAssets; other fields of that class fall through to the rules below.
            if (declaring == typeof(mvc.BaseApplication))
            {
                object assets = AppAssets(f.Name);
                if (assets != null)
                {
                    return assets;
                }
            }
            string key = KeyFor(declaring, f.Name);
            string[] elements;
            // An element list gets one own object per entry, each with one member set from its
            // "member value" text. Example: LevelView.dirButtonList gets four buttons with
            // direction Left, Right, Up and Down, and NumaView.blockPoints gets seven points with
            // index 1 to 7.
            if (t.IsArray && Elements.TryGetValue(key, out elements))
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, elements.Length);
                for (int i = 0; i < elements.Length; i++)
                {
                    Component one = (Component)One(owner, e, f, key, scope, f.Name + "[" + i + "]");
                    string[] member = elements[i].Split(' ');
                    // The text is split at spaces and only the first two parts are used as member
                    // and value, so an element value must not contain a space.
                    SetMember(one, member[0], member[1]);
                    a.SetValue(one, i);
                }
                return a;
            }
            // Any other array gets exactly one element, named field[0]. If One gives nothing, as
            // for a string array, the field is left as it was.
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                object one = One(owner, e, f, key, scope, f.Name + "[0]");
                if (one == null)
                {
                    return null;
                }
                Array a = Array.CreateInstance(e, 1);
                a.SetValue(one, 0);
                return a;
            }
            // A List of engine objects gets one element when One makes one, and is empty
            // otherwise; Lists of other types fall through to One, which gives null.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(t.GetGenericArguments()[0]))
            {
                object one = One(owner, t.GetGenericArguments()[0], f, key, scope, f.Name + "[0]");
                IList list = (IList)Activator.CreateInstance(t);
                if (one != null)
                {
                    list.Add(one);
                }
                return list;
            }
            return One(owner, t, f, key, scope, f.Name);
        }

        /// <summary>
        /// Keys are Type.field with the declaring class's short name, unless Prefabs has an entry
        /// under the full name, such as Game.ShapePanelView.shapeToolPrefab, which then wins.
        /// Parts, Own, Elements and Scrolls are looked up with whichever key results.
        /// </summary>
        static string KeyFor(Type declaring, string field)
        {
            string key = declaring.Name + "." + field;
            return Prefabs.ContainsKey(declaring.FullName + "." + field) ? declaring.FullName + "." + field : key;
        }

        /// <summary>
        /// Makes or finds a single value for a field, or for one array element; name is the new
        /// object's name, which is f.Name with [i] added for array elements.
        /// </summary>
        static object One(Component owner, Type t, FieldInfo f, string key, Dictionary<Type, Component> scope, string name)
        {
            Type prefabComponent;
            // A prefab field gets a new prefab for each holder, named after the field, and a
            // Transform field gets that prefab's transform. A null component in Prefabs gives a
            // bare prefab.
            if ((t == typeof(GameObject) || t == typeof(Transform)) && Prefabs.TryGetValue(key, out prefabComponent))
            {
                GameObject prefab = MakePrefab(f.Name, prefabComponent);
                return t == typeof(GameObject) ? (object)prefab : prefab.transform;
            }
            // A GameObject field that is not a prefab gets a new child of the holder. Parts adds
            // the component that the code asks that object for, e.g. a ParticleSystem on an effect
            // object.
            if (t == typeof(GameObject))
            {
                GameObject go = Child(owner, name);
                Type part;
                if (Parts.TryGetValue(key, out part))
                {
                    Component c = go.AddComponent(part);
                    TwoMaterials(c);
                    if (part.Assembly != typeof(MonoBehaviour).Assembly)
                    {
                        Fill(c, scope);
                    }
                }
                return go;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // An abstract component type gets nothing, which leaves the field null.
                if (t.IsAbstract)
                {
                    return null;
                }
                bool unity = t.Assembly == typeof(MonoBehaviour).Assembly;
                Component existing;
                bool own = Own.Contains(key) || Elements.ContainsKey(key);
                // Game components are shared through the scope, one per type, unless the field is
                // in Own or Elements. Engine components, such as a Text or a Slider, are always
                // new.
                if (!unity && !own && scope.TryGetValue(t, out existing))
                {
                    return existing;
                }
                // Scroll content gets an extra parent named after the field plus Scroll, so the
                // parent that the code shows and hides is a scroll-view object of its own:
                // DrawingPanelView.blockContent sits under blockContentScroll.
                GameObject go = Child(Scrolls.Contains(key) ? Child(owner, name + "Scroll").transform : (Component)owner, name);
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    // A Transform field gets the child's transform, and a RectTransform field gets
                    // a RectTransform added to the child.
                    return t == typeof(RectTransform) ? go.AddComponent(typeof(RectTransform)) : go.transform;
                }
                Component c = go.AddComponent(t);
                TwoMaterials(c);
                if (!unity)
                {
                    if (!own)
                    {
                        // The new component enters the scope before Fill, so its own fields, and
                        // deeper ones that ask for its type, get it back instead of making
                        // another. This also ends the recursion when two types refer to each
                        // other.
                        scope[t] = c;
                    }
                    if (StartsHidden(c, f))
                    {
                        go.SetActive(false);
                    }
                    Fill(c, scope);
                    Type child;
                    // A Children entry adds a component on a child that no field names, e.g. the
                    // BGView of a SettingPanelView. Its public fields of the holder's type are set
                    // to the holder before Fill, so Fill leaves them alone.
                    if (Children.TryGetValue(t.Name, out child))
                    {
                        Component part = Child(c, child.Name).AddComponent(child);
                        foreach (FieldInfo pf in child.GetFields().Where(x => x.FieldType.IsInstanceOfType(c)))
                        {
                            pf.SetValue(part, c);
                        }
                        Fill(part, scope);
                    }
                }
                return c;
            }
            // Other engine objects with a public parameterless constructor, such as a Material or
            // a Sprite, are new blank assets named after the field.
            if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
            {
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
                asset.name = name;
                return asset;
            }
            // Strings, numbers, structs and any other types get null, which keeps their defaults.
            return null;
        }

        /// <summary>A mesh of the game has two sub-meshes (body and trim), so its renderer holds two materials.</summary>
        static void TwoMaterials(Component c)
        {
            // Every MeshRenderer made here gets two materials, body and trim, one for each of the
            // game's two sub-meshes.
            if (c is MeshRenderer)
            {
                ((Renderer)c).materials = new[] { new Material { name = "body" }, new Material { name = "trim" } };
            }
        }

        static GameObject Child(Component owner, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        /// <summary>A prefab: an object under the inactive holder, with its component filled as the prefab file would.</summary>
        static GameObject MakePrefab(string name, Type component)
        {
            // Prefabs live under s_prefabs, which is inactive, so Program.Active and Screen skip
            // them.
            GameObject go = new GameObject(name);
            go.transform.SetParent(s_prefabs.transform, false);
            if (component != null)
            {
                Component c = go.AddComponent(component);
                TwoMaterials(c);
                // Engine components in a prefab, such as a Text header, are not filled.
                if (component.Assembly != typeof(MonoBehaviour).Assembly)
                {
                    // The prefab's fields see the scene's components through a copy of the scope,
                    // with the prefab's own component put in for its type. Game components made
                    // while filling the prefab go into the copy only, so they are shared neither
                    // with the scene nor with other prefabs.
                    Dictionary<Type, Component> scope = new Dictionary<Type, Component>(s_scene);
                    scope[component] = c;
                    Fill(c, scope);
                }
            }
            return go;
        }

        /// <summary>MainApp's arrays: one blank entry per name the data uses.</summary>
        static object AppAssets(string field)
        {
            // Every name comes from GameManeger's loaded data. appPrefabs takes its names from the
            // prefab, PrefabList, bordure and enterPrefab fields; a name found in DataPrefabs gets
            // that component, and any other name gets a bare object.
            switch (field)
            {
                case "appPrefabs":
                    return DataNames("prefab", "PrefabList", "bordure", "enterPrefab").Select(n => MakePrefab(n, DataPrefab(n))).ToArray();
                case "appSprites":
                    return DataNames("icon").Select(n => new Sprite { name = n }).ToArray();
                case "appMaterials":
                    return DataNames("material").Select(n => new Material { name = n }).ToArray();
                case "fontList":
                    return DataNames("fontName").Select(n => new Font { name = n }).ToArray();
            }
            return null;
        }

        /// <summary>
        /// A name missing from DataPrefabs gives null, so MakePrefab makes an object with no
        /// component.
        /// </summary>
        static Type DataPrefab(string name)
        {
            Type t;
            return DataPrefabs.TryGetValue(name, out t) ? t : null;
        }

        /// <summary>Every string value of the named fields in the game's data, as GameManeger loaded it.</summary>
        static List<string> DataNames(params string[] fields)
        {
            // Names come from GameManeger's environments, subjects, shapes and maps and from the
            // profile's language list. The seen set compares by reference, so an object reached
            // twice is walked once and a cycle ends.
            GameManeger gm = Common.Singleton<GameManeger>.Instance;
            List<string> names = new List<string>();
            HashSet<object> seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            object[] data = { gm.environments, gm.subjects, gm.shapes, gm.maps, gm.currentProfile.LangList };
            foreach (object d in data)
            {
                Collect(d, fields, names, seen);
            }
            // Empty and null names are dropped, and duplicates are kept once, in the order they
            // were first found.
            return names.Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
        }

        static void Collect(object o, string[] fields, List<string> names, HashSet<object> seen)
        {
            // Strings, primitives and enums reached directly have no fields to walk; a string is
            // taken only as the value of a named field.
            if (o == null || o is string || o.GetType().IsPrimitive || o.GetType().IsEnum || !seen.Add(o))
            {
                return;
            }
            // Collections, lists and arrays alike, are walked item by item, whatever assembly they
            // come from; other objects are searched only if their type is from the game's
            // assembly.
            if (o is IEnumerable)
            {
                foreach (object item in (IEnumerable)o)
                {
                    Collect(item, fields, names, seen);
                }
                return;
            }
            if (o.GetType().Assembly != typeof(GameManeger).Assembly)
            {
                return;
            }
            // Only public instance fields are searched, not properties. A named field is never
            // walked further: its value is taken when it is a string or a sequence of strings.
            // Every other field is walked for deeper named fields.
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object v = f.GetValue(o);
                if (fields.Contains(f.Name))
                {
                    if (v is string)
                    {
                        names.Add((string)v);
                    }
                    else if (v is IEnumerable<string>)
                    {
                        names.AddRange((IEnumerable<string>)v);
                    }
                }
                else
                {
                    Collect(v, fields, names, seen);
                }
            }
        }
    }
}
