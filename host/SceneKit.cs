/*
 * Builds the objects every scene builder shares: Obj makes a named object under an optional
 * parent, Box, Trigger, Text, Image and Button add colliders and UI components, and Prefab hangs
 * templates under the scene's one inactive Prefabs root. MakeWeapons fills a Weapons set with such
 * templates, wiring the mine, misil, shield and machine gun to the shared explosion and sparcks
 * effects. CarBody builds the physical rig, and PlayerCar and RivalCar copy its parts and a
 * Weapons set into the car script's fields, so weapons are made before any car. SetField writes
 * fields by reflection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pieces every scene builder uses: named objects, boxes, UI texts and buttons, prefabs kept
/// under the scene's inactive Prefabs object, blank art, and the car rig with its weapons.
/// </summary>
public static class Kit
{
    /// <summary>
    /// Layer 2 marks every trigger made here; 10 and 11 mark the player's and rivals' rigs, wheels
    /// included.
    /// </summary>
    public const int TriggerLayer = 2, PlayerLayer = 10, RivalLayer = 11;

    public static GameObject Obj(string name, Transform parent = null, Vector3 localPosition = default)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // Set after parenting, so it is relative to the parent; with no parent it is the world
        // position, zero by default.
        go.transform.localPosition = localPosition;
        return go;
    }

    // A box whose transform is scaled to size, with a unit BoxCollider (a trigger on layer 2 if asked).
    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null, string tag = null, bool trigger = false)
    {
        GameObject go = Obj(name, parent);
        // Unlike Obj, the position is in world space; the collider keeps its unit size so the
        // local scale alone sizes it: size (60, 1, 100) gives a 60 by 100 slab one unit thick.
        go.transform.position = position;
        go.transform.localScale = size;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        if (trigger) go.layer = TriggerLayer;
        if (tag != null) go.tag = tag;
        go.AddComponent<MeshRenderer>();
        return go;
    }

    // A trigger box of the given size that keeps its transform unscaled, so children stay unscaled.
    public static BoxCollider Trigger(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        go.layer = TriggerLayer;
        return box;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = Blank<Sprite>();
        return image;
    }

    public static Button Button(string name, Transform parent, Action onClick = null)
    {
        GameObject go = Image(name, parent).gameObject;
        Button button = go.AddComponent<Button>();
        // The listener is added only when given, so Button(name, parent) makes a button that does
        // nothing when clicked.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static T Blank<T>() where T : UnityEngine.Object, new() { return new T(); }

    public static Texture2D BlankTexture() { return new Texture2D(1, 1); }

    public static T Data<T>(string name, Action<T> fill = null) where T : ScriptableObject
    {
        T data = ScriptableObject.CreateInstance<T>();
        data.name = name;
        // The name is set before fill runs, so fill can read it.
        fill?.Invoke(data);
        return data;
    }

    // The scene's inactive Prefabs object; everything under it is a template that never runs.
    public static Transform Prefabs()
    {
        // Reuses the first root-level object named Prefabs that is itself inactive, so repeated
        // calls in one scene share one root; an active or parented object of that name is passed
        // over and a new root made.
        foreach (GameObject go in EngineLoop.Objects)
            if (go.name == "Prefabs" && go.transform.parent == null && !go.activeSelf) return go.transform;
        GameObject root = Obj("Prefabs");
        root.SetActive(false);
        return root.transform;
    }

    public static GameObject Prefab(string name) { return Obj(name, Prefabs()); }

    public static GameObject Camera()
    {
        GameObject container = Obj("CameraContainer");
        // The camera sits 3.5 up and 6.2 back in the container's space.
        Obj("Main Camera", container.transform, new Vector3(0, 3.5f, -6.2f));
        return container;
    }

    /// <summary>The weapon and effect prefabs that every car holds.</summary>
    public class Weapons
    {
        public GameObject glue, oil, mine, misil, shield, machineGun, explosion, sparcks;
    }

    public static Weapons MakeWeapons()
    {
        // The effects come first because the mine, misil, shield and machine gun take references
        // to them.
        Weapons w = new Weapons
        {
            explosion = Prefab("explosion"),
            sparcks = Prefab("sparcks"),
        };
        w.glue = Prefab("glue");
        // Glue and oil get 3 by 3 trigger areas, the mine a 1.5 by 1.5 one; the misil and shield
        // get no collider here.
        Trigger(w.glue, new Vector3(3, 1, 3));
        w.glue.AddComponent<triggerGlue>();
        w.oil = Prefab("oil");
        Trigger(w.oil, new Vector3(3, 1, 3));
        w.oil.AddComponent<triggerOil>();
        w.mine = Prefab("mine");
        Trigger(w.mine, new Vector3(1.5f, 1, 1.5f));
        w.mine.AddComponent<triggerMine>().explosion = w.explosion;
        w.misil = Prefab("misil");
        w.misil.AddComponent<IA_Misil>().explosion = w.explosion;
        w.shield = Prefab("shield");
        w.shield.AddComponent<triggerShield>().sparcks = w.sparcks;
        w.machineGun = Prefab("machineGun");
        w.machineGun.AddComponent<AudioSource>();
        triggerMachineGun gun = w.machineGun.AddComponent<triggerMachineGun>();
        gun.gun = Obj("gun", w.machineGun.transform).transform;
        // The shot point is a child of the gun transform, so it moves with the gun; the particles
        // hang directly under the machine gun.
        gun.shot = Obj("shot", gun.gun).transform;
        gun.particles = Obj("particles", w.machineGun.transform);
        gun.sparcks = w.sparcks;
        return w;
    }

    /// <summary>What a car rig holds; the caller wires the car's script to it.</summary>
    public class Rig
    {
        public GameObject root;
        /// <summary>
        /// Wheels and axes share the FR, FL, BR, BL order of WheelNames and Corners; particles hold
        /// the four wheel systems, then the right and left fire trails.
        /// </summary>
        public GameObject[] wheels = new GameObject[4];
        public Transform[] axes = new Transform[4];
        public ParticleSystem[] particles = new ParticleSystem[6];
        public Transform carrocerias;
        /// <summary>
        /// Filled only by PlayerCar; a rival's rig leaves these 23 slots null.
        /// </summary>
        public Transform[] volantes = new Transform[23];
        public AudioSource[] audio = new AudioSource[3];
    }

    static readonly string[] WheelNames = { "FR", "FL", "BR", "BL" };
    /// <summary>
    /// Front corners have z 0.9 and right ones x 0.6, a 1.2 by 1.8 wheel base.
    /// </summary>
    static readonly Vector3[] Corners = { new Vector3(0.6f, 0, 0.9f), new Vector3(-0.6f, 0, 0.9f), new Vector3(0.6f, 0, -0.9f), new Vector3(-0.6f, 0, -0.9f) };

    // The root rests on the ground at groundY: its wheel axes are 0.8 above it, and the wheels'
    // sphere casts (radius 0.35, 1 long) reach the ground. An airborne wheel counts 0.8 below its
    // axis, at the root's height, so a car in the air is not pulled down by its own wheels.
    static Rig CarBody(string name, Vector3 position, Quaternion rotation, int layer, float groundY)
    {
        Rig rig = new Rig();
        GameObject root = Obj(name);
        root.layer = layer;
        // Only x and z of position are used: (3, 7, 10) with groundY 0 puts the root at (3, 0.05,
        // 10).
        root.transform.position = new Vector3(position.x, groundY + 0.05f, position.z);
        root.transform.rotation = rotation;
        BoxCollider box = root.AddComponent<BoxCollider>();
        box.size = new Vector3(1.4f, 1f, 2.4f);
        // The 1.4 by 1 by 2.4 box is lifted by half its height, so its bottom lies at the root's
        // origin.
        box.center = new Vector3(0, 0.5f, 0);
        root.AddComponent<Rigidbody>();
        for (int i = 0; i < 4; i++)
        {
            // Each wheel's centre is one radius, 0.35, above the root at its corner, with its axis
            // at 0.8; the sphere collider starts disabled and the wheel's Rigidbody ignores
            // gravity.
            GameObject wheel = Obj("wheel" + WheelNames[i], root.transform, Corners[i] + new Vector3(0, 0.35f, 0));
            wheel.layer = layer;
            GameObject tyre = Obj("tyre", wheel.transform);
            tyre.layer = layer;
            SphereCollider c = wheel.AddComponent<SphereCollider>();
            c.radius = 0.35f;
            c.enabled = false;
            wheel.AddComponent<Rigidbody>().useGravity = false;
            rig.wheels[i] = wheel;
            rig.axes[i] = Obj("wheel" + WheelNames[i] + "_axis", root.transform, Corners[i] + new Vector3(0, 0.8f, 0)).transform;
        }
        string[] particleNames = { "particFR", "particFL", "particBR", "particBL", "fireTrailR", "fireTrailL" };
        // The names follow the particle order of Rig.
        for (int i = 0; i < 6; i++) rig.particles[i] = Obj(particleNames[i], root.transform).AddComponent<ParticleSystem>();
        rig.carrocerias = Obj("carrocerias", root.transform).transform;
        // Bodies body0 to body22, the same count as the volantes and the menu's car names.
        for (int i = 0; i < 23; i++) Obj("body" + i, rig.carrocerias);
        for (int i = 0; i < 3; i++) rig.audio[i] = root.AddComponent<AudioSource>();
        rig.root = root;
        return rig;
    }

    public static PlayerCar PlayerCar(Vector3 position, Quaternion rotation, GameObject cam, Weapons w, float groundY = 0)
    {
        // The player rig adds a volantes container of 23 children, a gyroTransform and the camera,
        // then copies every rig part and weapon into the PlayerCar.
        Rig rig = CarBody("carPlayer", position, rotation, PlayerLayer, groundY);
        Transform volantes = Obj("volantes", rig.root.transform).transform;
        for (int i = 0; i < 23; i++) rig.volantes[i] = Obj("volante" + i, volantes).transform;
        PlayerCar car = rig.root.AddComponent<PlayerCar>();
        car.gyroTransform = Obj("gyroTransform", rig.root.transform).transform;
        car.cam = cam;
        car.wheelFR = rig.wheels[0]; car.wheelFL = rig.wheels[1]; car.wheelBR = rig.wheels[2]; car.wheelBL = rig.wheels[3];
        car.wheelFR_axis = rig.axes[0]; car.wheelFL_axis = rig.axes[1]; car.wheelBR_axis = rig.axes[2]; car.wheelBL_axis = rig.axes[3];
        car.particFR = rig.particles[0]; car.particFL = rig.particles[1]; car.particBR = rig.particles[2]; car.particBL = rig.particles[3];
        car.fireTrailR = rig.particles[4]; car.fireTrailL = rig.particles[5];
        car.carrocerias = rig.carrocerias;
        car.volantes = rig.volantes;
        car._audio1 = rig.audio[0]; car._audio2 = rig.audio[1]; car._audio3 = rig.audio[2];
        car.glue = w.glue; car.oil = w.oil; car.mine = w.mine; car.misil = w.misil; car.shield = w.shield;
        car.machineGun = w.machineGun; car.explosion = w.explosion; car.sparcks = w.sparcks;
        return car;
    }

    public static IA_Car RivalCar(string name, Vector3 position, Quaternion rotation, Weapons w, float groundY = 0)
    {
        Rig rig = CarBody(name, position, rotation, RivalLayer, groundY);
        IA_Car car = rig.root.AddComponent<IA_Car>();
        car.wheelFR = rig.wheels[0]; car.wheelFL = rig.wheels[1]; car.wheelBR = rig.wheels[2]; car.wheelBL = rig.wheels[3];
        car.wheelFR_axis = rig.axes[0]; car.wheelFL_axis = rig.axes[1]; car.wheelBR_axis = rig.axes[2]; car.wheelBL_axis = rig.axes[3];
        car.particFR = rig.particles[0]; car.particFL = rig.particles[1]; car.particBR = rig.particles[2]; car.particBL = rig.particles[3];
        car.fireTrailR = rig.particles[4]; car.fireTrailL = rig.particles[5];
        car.carrocerias = rig.carrocerias;
        // A rival gets only the first two of the rig's three audio sources, and no volantes or
        // camera.
        car._audio1 = rig.audio[0]; car._audio2 = rig.audio[1];
        car.glue = w.glue; car.oil = w.oil; car.mine = w.mine; car.misil = w.misil; car.shield = w.shield;
        car.machineGun = w.machineGun; car.explosion = w.explosion; car.sparcks = w.sparcks;
        return car;
    }

    // Sets a field the way a scene file does, private [SerializeField] fields included.
    public static void SetField(object target, string field, object value)
    {
        // Looks up the field on the target's runtime type, public or not; private fields declared
        // in a base class are not found, and an unknown name gives null from GetField, so SetValue
        // throws NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
