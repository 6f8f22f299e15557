/*
 * Tests the play field's components by building their game objects by hand, filling serialized
 * fields through Scenes.Set, driving frames, input and contacts, and then checking physics,
 * animator, audio and GUI state. Shared builders make gravity-free bodies, hit targets that record
 * each OnGetHit call, and a body tagged "Player" with an optional trigger sphere. Bump moves that
 * body onto a target and back, so one contact starts and ends. Each test makes its own objects and
 * advances time with Frames. Tests that change the static input axes or the scene list reset them
 * in finally blocks, so later tests start from zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The play field's components, on objects set up as a scene holds them.</summary>
public class PlayFieldTests : EngineTest
{
    // ---- scene pieces ----

    // A body resting in the scene (no ground here, so no gravity).
    static GameObject Body(string name, Vector3 position, string tag = "Untagged")
    {
        // The tag is set in the initializer, and "Untagged" is the engine's default tag.
        var go = new GameObject(name) { tag = tag };
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        // With gravity off and no ground beneath it, the body stays where it is placed until
        // something pushes it.
        go.AddComponent<Rigidbody>().useGravity = false;
        return go;
    }

    // A Collideable whose OnGetHit is handed in, as its placer does.
    static Collideable Target(string name, Vector3 position, List<string> hits = null)
    {
        var c = Body(name, position).AddComponent<Collideable>();
        // The handler adds "name:registered" only when a list was passed in, and it returns true.
        // Tests compare these strings, so "Crate:False" is a hit whose registered flag was false.
        c.OnGetHit += (n, type, registered) => { hits?.Add(n + ":" + registered); return true; };
        return c;
    }

    // The player's body: tagged "Player", with its "PhysicsTrigger" sphere around it.
    static GameObject Hitter(Vector3 position, float triggerRadius = 0f)
    {
        GameObject go = Body("Player", position, "Player");
        // A radius of zero or less gives a bare body with no trigger child. The tests that need
        // the waking trigger pass 3.
        if (triggerRadius > 0)
        {
            var trigger = new GameObject("PhysicsTrigger") { tag = "PhysicsTrigger" };
            // Passing false keeps the local position at zero, so the sphere stays centred on the
            // player wherever the player moves.
            trigger.transform.SetParent(go.transform, false);
            var sphere = trigger.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = triggerRadius;
        }
        return go;
    }

    // The player runs into the target and backs off again.
    static void Bump(GameObject hitter, Component target)
    {
        // The start position is saved so the hitter can return to it and end the contact. Each 0.1
        // s span gives the physics time to register first the enter and then the exit.
        Vector3 back = hitter.transform.position;
        hitter.transform.position = target.transform.position;
        Frames(0.1f);
        hitter.transform.position = back;
        Frames(0.1f);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// This is one second of mono audio: 44100 samples, one channel, 44100 Hz, not streamed.
    /// </summary>
    static AudioClip Clip() { return AudioClip.Create("clip", 44100, 1, 44100, false); }

    // A tap: pressed for a frame, then lifted for a frame.
    static void Tap(Vector3 position)
    {
        // Each half lasts one 1/30 s frame, the same frame time at which the overlay test reads 30
        // fps.
        Input.PressMouse(0, position);
        Frames(1f / 30f);
        Input.ReleaseMouse(0, position);
        Frames(1f / 30f);
    }

    static bool Shown(string text)
    {
        // Labels are matched by substring, so a caller can pass part of a longer label. The loop
        // returns on the first match.
        foreach (var label in GUI.FrameTexts) if (label.text.Contains(text)) return true;
        return false;
    }

    // ---- Collideable ----

    [Fact]
    public void CollideableWakesOnPhysicsTriggerAndReportsAPlayerHitOnce()
    {
        var hits = new List<string>();
        Collideable crate = Target("Crate", Vector3.zero, hits);
        Animator animator = Child(crate.gameObject, "Model").AddComponent<Animator>();
        // collided counts OnCollided raises and woken counts OnEnableRigidbody raises, so the test
        // can tell waking apart from contact.
        int collided = 0, woken = 0;
        crate.OnCollided += () => collided++;
        crate.OnEnableRigidbody += () => woken++;
        // The player starts 20 units away, well outside its 3-unit trigger, so the crate is not
        // woken yet.
        GameObject player = Hitter(new Vector3(0, 0, -20), 3f);
        Frames(0.1f);
        var body = crate.GetComponent<Rigidbody>();
        Assert.True(body.isKinematic);

        // At z = -3 the radius-3 sphere reaches z = 0 and overlaps the crate's box, while the
        // player's own box only reaches z = -2.5 and does not touch it.
        player.transform.position = new Vector3(0, 0, -3);
        Frames(0.1f);
        Assert.False(body.isKinematic);
        Assert.Equal(1, woken);
        // Waking through the trigger alone reports no hit.
        Assert.Empty(hits);

        // There are two body contacts, with a step back to -3 in between that stays inside the
        // trigger. Both contacts raise OnCollided, but OnGetHit is expected only for the first,
        // and the model's animator is turned off by then.
        player.transform.position = Vector3.zero;
        Frames(0.1f);
        player.transform.position = new Vector3(0, 0, -3);
        Frames(0.1f);
        player.transform.position = Vector3.zero;
        Frames(0.1f);
        Assert.Equal(new[] { "Crate:False" }, hits);
        Assert.Equal(2, collided);
        Assert.False(animator.enabled);
    }

    [Fact]
    public void CollideableGoesKinematicOnceTheTriggerLeftAndItSlowedDown()
    {
        var hits = new List<string>();
        Collideable crate = Target("Crate", Vector3.zero, hits);
        GameObject player = Hitter(new Vector3(0, 0, -20), 3f);
        // The first contact at the origin makes the "Crate:False" entry checked at the end.
        Frames(0.1f);
        player.transform.position = Vector3.zero;
        Frames(0.1f);
        var body = crate.GetComponent<Rigidbody>();
        body.velocity = new Vector3(4, 0, 0);   // knocked away
        // The trigger is moved 50 units off so that it has left the crate while the crate still
        // has the speed set above.
        player.transform.position = new Vector3(0, 0, -50);
        Frames(2f);
        // Two seconds on, the crate is expected to still be awake.
        Assert.False(body.isKinematic);

        // After ten more seconds the crate is expected to have slowed below 0.5 and to be
        // kinematic again.
        Frames(10f);
        Assert.True(body.isKinematic);
        Assert.True(body.velocity.magnitude < 0.5f);
        // Meeting the crate where it came to rest gives a second reported hit, this time with
        // registered true.
        player.transform.position = crate.transform.position;
        Frames(0.1f);
        Assert.Equal(new[] { "Crate:False", "Crate:True" }, hits);
    }

    [Fact]
    public void RunAwayCollideableTurnsAndFleesFromTheTrigger()
    {
        // The goat is built without Target, so its Collideable has no OnGetHit handler.
        GameObject goat = new GameObject("Goat");
        goat.AddComponent<SphereCollider>();
        goat.AddComponent<Rigidbody>().useGravity = false;
        goat.AddComponent<Collideable>();
        var source = goat.AddComponent<AudioSource>();
        GameObject model = Child(goat, "Model");
        var callback = model.AddComponent<CollideableAnimationsCallback>();
        var runAway = goat.AddComponent<RunAwayCollideable>();
        // Scenes.Set assigns serialized fields by name, the way a scene would fill them in.
        Scenes.Set(runAway, "startingAnimTrigger", "Graze");
        Scenes.Set(runAway, "afraidAnimTrigger", "Afraid");
        Scenes.Set(runAway, "raycasterLocation", model.transform);
        Scenes.Set(runAway, "myAudioSource", source);
        Scenes.Set(runAway, "myAfraidClips", new[] { Clip() });
        Scenes.Set(runAway, "animatorCallback", callback);
        GameObject player = Hitter(new Vector3(0, 0, -20), 3f);
        Frames(0.1f);

        player.transform.position = new Vector3(0, 0, -3);
        Frames(0.1f);
        Animator animator = model.GetComponent<Animator>();
        // Once the trigger arrives, the Afraid bool is set on the model's animator, an afraid clip
        // plays and the goat turns to face -Z, toward the player.
        Assert.True(animator.GetBool("Afraid"));
        Assert.True(source.isPlaying);
        Assert.True(goat.transform.forward.z < -0.99f);   // faces the player

        model.SendMessage("OnAfraidAnimComplete");         // the afraid clip's event
        Frames(1f);
        // One second after the clip event, the goat faces +Z and is past z = 15, away from the
        // player.
        Assert.True(goat.transform.forward.z > 0.99f);
        Assert.True(goat.transform.position.z > 15f);

        // Cornered in a pen, walls all around, it turns on the spot; once out, it runs straight on.
        var pen = new GameObject("Pen");
        pen.transform.position = goat.transform.position;
        foreach (Vector3 side in new[] { Vector3.forward, -Vector3.forward, Vector3.left, Vector3.right })
        {
            GameObject wall = Child(pen, "Wall");
            // Layer 8 matches the forwardCheckLayer mask set below: 1 << 8 is 256.
            wall.layer = 8;
            wall.transform.localPosition = side * 3f;
            // The front and back walls scale to (10, 10, 1) and the side walls to (1, 10, 10).
            // Each wall lies 3 units from the goat, so the four walls close a box around it.
            wall.transform.localScale = new Vector3(side.x == 0 ? 10 : 1, 10, side.z == 0 ? 10 : 1);
            wall.AddComponent<BoxCollider>();
        }
        Scenes.Set(runAway, "forwardCheckLayer", (LayerMask)(1 << 8));
        var body = goat.GetComponent<Rigidbody>();
        // The body is held kinematic for the penned second and released once the pen is gone.
        body.isKinematic = true;
        Frames(1f);
        Object.Destroy(pen);
        body.isKinematic = false;
        Frames(0.5f);
        // The heading is sampled after half a second and compared with the heading half a second
        // later. A change under one degree means the goat runs straight.
        Vector3 heading = goat.transform.forward;
        Frames(0.5f);
        Assert.True(Vector3.Angle(heading, goat.transform.forward) < 1f);
    }

    [Fact]
    public void CollideableComboMovesAlongItsTurnedDirectionUntilAPieceIsHit()
    {
        var combo = new GameObject("Combo");
        combo.transform.rotation = Quaternion.Euler(0, 90, 0); // its forward is +X
        Collideable car = Target("Car", Vector3.zero);
        car.transform.SetParent(combo.transform, false);
        var movement = combo.AddComponent<CollideableComboMovement>();
        // forwardDir is given in local space, so the turned combo moves along +X. At speed 10, one
        // second gives x near 10 while z stays 0.
        Scenes.Set(movement, "forwardDir", Vector3.forward);
        // The target lies 100 units out, which the test never reaches, so only the hit can stop
        // the combo.
        Scenes.Set(movement, "forwardTargetPos", new Vector3(100, 0, 0));
        Scenes.Set(movement, "speed", 10f);
        Scenes.Set(movement, "movementStartSources", new AudioSource[0]);
        var comboScript = combo.AddComponent<CollideableCombo>();
        Scenes.Set(comboScript, "children", new[] { car });
        Scenes.Set(comboScript, "comboMovement", movement);
        // No trigger radius is given here, so only the body contact matters.
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(1f);
        Assert.InRange(combo.transform.position.x, 9f, 11f);
        Assert.Equal(0f, combo.transform.position.z, 3);

        // After the car is hit, the combo's position must not change over a further second.
        Bump(hitter, car);
        Vector3 stopped = combo.transform.position;
        Frames(1f);
        Assert.Equal(stopped, combo.transform.position);
    }

    [Fact]
    public void RagdollCollideableAndPlayerDieSwitchToTheRagdoll()
    {
        Collideable dummy = Target("Dummy", new Vector3(-10, 0, 0));
        GameObject rig = Child(dummy.gameObject, "Rig"), bone = Child(rig, "Bone");
        // The bone sits 10 units above the dummy, so Bump's contact is made with the dummy's own
        // box, not with the bone.
        bone.transform.position = new Vector3(-10, 10, 0);
        var boneCollider = bone.AddComponent<BoxCollider>();
        var boneBody = bone.AddComponent<Rigidbody>();
        boneBody.useGravity = false;
        Scenes.Set(dummy.gameObject.AddComponent<RagdollCollideable>(), "ragdollSwitcher", rig.AddComponent<RagdollSwitcher>());
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(0.1f);
        // Before the hit, the ragdoll bone is kinematic with its collider off. The hit turns on
        // both physics and the collider.
        Assert.True(boneBody.isKinematic);
        Assert.False(boneCollider.enabled);
        Bump(hitter, dummy);
        Assert.False(boneBody.isKinematic);
        Assert.True(boneCollider.enabled);

        Player player = MakePlayer(out GameObject model, out Rigidbody hips, out Transform trigger);
        Frames(0.1f);
        Assert.True(hips.isKinematic);
        // Die returns the hips object, sets IsDead on the animator and reparents the trigger under
        // the hips. The hips stay kinematic until the death clip's event arrives.
        Assert.Same(hips.gameObject, player.Die());
        Assert.True(model.GetComponent<Animator>().GetBool("IsDead"));
        Assert.Same(hips.transform, trigger.parent);
        model.SendMessage("OnDeathComplete");              // the death clip's event
        Assert.False(hips.isKinematic);
        Assert.True(hips.GetComponent<Collider>().enabled);
        // After that event, the root body is kinematic and the model's animator and collider are
        // off, so only the ragdoll moves.
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(model.GetComponent<Animator>().enabled);
        Assert.False(model.GetComponent<Collider>().enabled);
    }

    static Player MakePlayer(out GameObject model, out Rigidbody hips, out Transform trigger)
    {
        // The builder gives back the player along with its model, ragdoll hips and trigger through
        // out parameters, so tests can check each part.
        var root = new GameObject("Player") { tag = "Player" };
        root.AddComponent<BoxCollider>();
        var player = root.AddComponent<Player>();
        model = Child(root, "Model");
        model.AddComponent<CapsuleCollider>();
        var animator = model.AddComponent<PlayerAnimator>();
        var ragdoll = new GameObject("Ragdoll");
        // The ragdoll is a separate object 5 units to the side, not a child of the player root.
        ragdoll.transform.position = new Vector3(5, 0, 0);
        GameObject hipsObj = Child(ragdoll, "Hips");
        hipsObj.AddComponent<BoxCollider>();
        hips = hipsObj.AddComponent<Rigidbody>();
        trigger = Child(root, "PhysicsTrigger").transform;
        trigger.gameObject.tag = "PhysicsTrigger";
        trigger.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        var sounds = root.AddComponent<PlayerSoundManager>();
        // Each of the four clip lists gets one clip, and the effects list is left empty.
        foreach (string clips in new[] { "playerJumpClips", "playerIdleClips", "playerBeginClips", "playerTimeUpClips" })
            Scenes.Set(sounds, clips, new[] { Clip() });
        var effects = root.AddComponent<PlayerEffectsManager>();
        Scenes.Set(effects, "effectsInfo", new EffectInfo[0]);
        Scenes.Set(player, "playerAnimator", animator);
        Scenes.Set(player, "ragdollSwitcher", ragdoll.AddComponent<RagdollSwitcher>());
        Scenes.Set(player, "mySoundsManager", sounds);
        Scenes.Set(player, "myEffectsManager", effects);
        Scenes.Set(player, "ragdollDragBody", hips);
        Scenes.Set(player, "physicsTriggerTransform", trigger);
        return player;
    }

    // ---- path followers, exploders, time extenders, movers ----

    static WaypointFollowingCollideable Follower(string name, float x, CollideActionType action, bool moving, GameObject dependent)
    {
        // The follower's path runs 100 units along +Z from its start on the X axis. The moving
        // flag decides whether the path starts on its own.
        Collideable target = Target(name, new Vector3(x, 0, 0));
        var path = target.gameObject.AddComponent<SWS.splineMove>();
        path.waypoints = new[] { new GameObject("From").transform, new GameObject("To").transform };
        path.waypoints[0].position = new Vector3(x, 0, 0);
        path.waypoints[1].position = new Vector3(x, 0, 100);
        path.moveToPath = true;
        path.onStart = moving;
        var follower = target.gameObject.AddComponent<WaypointFollowingCollideable>();
        Scenes.Set(follower, "collideAction", action);
        Scenes.Set(follower, "dependentAnimators", new Animator[0]);
        Scenes.Set(follower, "dependentObjects", new[] { dependent });
        return follower;
    }

    [Fact]
    public void WaypointFollowingCollideableStartsOrStopsItsPathAsItsActionSays()
    {
        GameObject stopShow = new GameObject("StopShow"), startShow = new GameObject("StartShow"), externalShow = new GameObject("ExternalShow");
        // The show objects start inactive, and each one is checked for activation after its
        // follower acts.
        stopShow.SetActive(false); startShow.SetActive(false); externalShow.SetActive(false);
        // The followers sit 10 units apart on X, so each Bump touches only one of them.
        var stopper = Follower("Stopper", 0, CollideActionType.kStopMovement, true, stopShow);
        var starter = Follower("Starter", 10, CollideActionType.kStartMovement, false, startShow);
        var external = Follower("External", 20, CollideActionType.kStartMovementExternal, false, externalShow);
        Collideable button = Target("Button", new Vector3(30, 0, 0));
        // The button's trigger points at the external follower, which does not start from its own
        // contact.
        Scenes.Set(button.gameObject.AddComponent<WaypointMovementTrigger>(), "toTriggerCollideable", external);
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(0.1f);
        Assert.True(stopper.GetComponent<SWS.splineMove>().IsMoving);

        Bump(hitter, stopper);
        Bump(hitter, starter);
        Bump(hitter, external);
        // Stopping halts the spline, disables its component and shows the linked object. Starting
        // runs the path and shows its object.
        Assert.False(stopper.GetComponent<SWS.splineMove>().IsMoving);
        Assert.False(stopper.GetComponent<SWS.splineMove>().enabled);
        Assert.True(stopShow.activeSelf);
        Assert.True(starter.GetComponent<SWS.splineMove>().IsMoving);
        Assert.True(startShow.activeSelf);
        Assert.False(external.GetComponent<SWS.splineMove>().IsMoving);

        Bump(hitter, button);
        // Hitting the button starts the external follower and shows its object.
        Assert.True(external.GetComponent<SWS.splineMove>().IsMoving);
        Assert.True(externalShow.activeSelf);
    }

    [Fact]
    public void ExploderFiresItsToExplode()
    {
        var site = new GameObject("Site");
        GameObject tank = Child(site, "Tank");
        GameObject blast = Child(tank, "Explosion");
        // The explosion starts inactive as a child of the tank.
        blast.SetActive(false);
        var toExplode = tank.AddComponent<ToExplode>();
        Scenes.Set(toExplode, "explosionEffect", blast);
        Collideable barrel = Target("Barrel", Vector3.zero);
        Scenes.Set(barrel.gameObject.AddComponent<Exploder>(), "toExplodeObj", toExplode);
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(0.1f);

        Bump(hitter, barrel);
        Assert.True(blast.activeInHierarchy);
        // The blast is moved up to the site, so it outlives the tank.
        Assert.Same(site.transform, blast.transform.parent);
        Frames(3f);
        // Three seconds later the tank is destroyed and compares equal to null, while the blast
        // remains.
        Assert.True(tank == null);
        Assert.True(blast != null);
    }

    [Fact]
    public void TimeExtenderCollideableHandsItsSecondsOnceAndHides()
    {
        Collideable clock = Target("Clock", Vector3.zero);
        var extender = clock.gameObject.AddComponent<TimeExtenderCollideable>();
        var handed = new List<int>();
        // handed.Add works directly as the int handler, logging each amount handed out.
        extender.OnIncrementTime += handed.Add;
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(0.1f);

        Bump(hitter, clock);
        // One hit hands 20 seconds and deactivates the clock.
        Assert.Equal(new[] { 20 }, handed);
        Assert.False(clock.gameObject.activeSelf);
        clock.gameObject.SetActive(true);
        Bump(hitter, clock);
        // Turning the clock on again and hitting it once more hands out nothing.
        Assert.Equal(new[] { 20 }, handed);
    }

    [Fact]
    public void CollideableMoveVerticalRisesAndIsRemovedPastItsHeight()
    {
        Collideable gate = Target("Gate", Vector3.zero);
        var mover = gate.gameObject.AddComponent<CollideableMoveVertical>();
        // Rising at 10 units a second toward a height of 5, the gate is partway up after Bump's
        // 0.2 s and gone after 0.5 s more.
        Scenes.Set(mover, "dir", Vector3.up);
        Scenes.Set(mover, "targetPosY", 5f);
        Scenes.Set(mover, "speed", 10f);
        GameObject dust = Child(gate.gameObject, "Dust");
        dust.SetActive(false);
        Scenes.Set(mover, "effect", dust);
        Scenes.Set(gate.gameObject.AddComponent<CollideableMoveTrigger>(), "collideableMoveObj", mover);
        GameObject hitter = Hitter(new Vector3(0, 0, -20));
        Frames(0.1f);

        Bump(hitter, gate);
        // The dust child is turned on when the rise starts.
        Assert.True(dust.activeSelf);
        Assert.InRange(gate.transform.position.y, 0.5f, 5f);
        Frames(0.5f);
        Assert.True(gate == null);
    }

    // ---- player and camera ----

    [Fact]
    public void PlayerMovesAndTurnsByTheInputAxesOnceInteractable()
    {
        Player player = MakePlayer(out GameObject model, out Rigidbody hips, out _);
        try
        {
            Input.SetAxis("Horizontal", 1f);
            Input.SetAxis("Vertical", 1f);
            Frames(0.5f);
            // Before StartInteraction, full axes neither turn nor move the player.
            Assert.Equal(0f, player.transform.eulerAngles.y, 2);
            Assert.Equal(0f, player.transform.position.z, 2);

            player.StartInteraction();
            Frames(1f);
            Assert.InRange(player.transform.eulerAngles.y, 45f, 51f);   // 48 degrees a second
            // The ragdoll hips turn along with the player.
            Assert.InRange(hips.transform.eulerAngles.y, 45f, 51f);
            Vector3 moved = player.transform.position;
            Assert.InRange(new Vector2(moved.x, moved.z).magnitude, 20f, 30f);   // 26 units a second
            Assert.True(moved.x > 0 && moved.z > 0);
            // The animator's XVal and YVal carry the raw axis values.
            Assert.Equal(1f, model.GetComponent<Animator>().GetFloat("XVal"));
            Assert.Equal(1f, model.GetComponent<Animator>().GetFloat("YVal"));
        }
        finally
        {
            // The axes are static input state, so they are cleared even if an assertion fails.
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Vertical", 0f);
        }
    }

    [Fact]
    public void CameraMovementDragTurnsTheCameraAndItEasesBack()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var target = new GameObject("Player");
        var cameraObj = new GameObject("Camera");
        cameraObj.transform.position = new Vector3(0, 5, -10);
        cameraObj.transform.eulerAngles = new Vector3(20, 0, 0);
        var movement = cameraObj.AddComponent<CameraMovement>();
        // The target local pose matches the camera's start: 5 up, 10 back and tilted 20 degrees.
        Scenes.Set(movement, "targetLocalPosition", new Vector3(0, 5, -10));
        Scenes.Set(movement, "targetLocalAngles", new Vector3(20, 0, 0));
        Scenes.Set(movement, "cameraRotateSpeed", 10f);
        Scenes.Set(movement, "targetTransform", target.transform);
        bool done = false;
        Frames(0.1f);
        // StartRotation sets the Rotate bool. Its callback runs only when the OnRotationComplete
        // event is sent.
        movement.StartRotation(() => done = true);
        Assert.True(cameraObj.GetComponent<Animator>().GetBool("Rotate"));
        cameraObj.SendMessage("OnRotationComplete");       // the intro clip's event
        Assert.True(done);
        try
        {
            Input.PressMouse(0, new Vector3(100, 100));
            Input.SetAxis("Mouse X", 5f);
            Frames(2f / 30f);                               // 15 degrees a frame round the player
            Input.SetAxis("Mouse X", 0f);
            Assert.Equal(30f, cameraObj.transform.eulerAngles.y, 1);
            // After two frames the yaw is 30 degrees, and the horizontal distance stays 10, since
            // (0, -10) has length 10. The camera orbits the player rather than sliding.
            Assert.Equal(10f, new Vector2(cameraObj.transform.position.x, cameraObj.transform.position.z).magnitude, 2);

            Input.ReleaseMouse(0, new Vector3(100, 100));
            Frames(0.5f);
            // After release the camera eases back: it is partway after 0.5 s, and after 3 s more
            // it is at its local pose facing straight ahead.
            Assert.InRange(cameraObj.transform.eulerAngles.y, 1f, 29f);
            Frames(3f);
            Assert.Equal(new Vector3(0, 5, -10), cameraObj.transform.localPosition);
            Assert.Equal(0f, cameraObj.transform.forward.x, 3);
        }
        finally
        {
            // This clears Mouse X if an assertion fails mid-drag.
            Input.SetAxis("Mouse X", 0f);
        }
    }

    // ---- IMGUI overlays ----

    [Fact]
    public void FpsDisplayAndFramerateCounterShowTheFrameRate()
    {
        // Both overlays share one object.
        new GameObject("Overlay").AddComponent<FPSDisplay>().gameObject.AddComponent<FramerateCounter>();
        Frames(1f);
        // After one second no label ends in " fps" yet.
        Assert.DoesNotContain(GUI.FrameTexts, label => label.text.EndsWith(" fps"));
        Frames(2f);
        // After two more seconds both the display's long text and the counter's "30 fps" are
        // drawn.
        Assert.True(Shown("________30.0 (fps) graphicsMemory= 1024 MB"));
        Assert.True(Shown("30 fps"));
    }

    [Fact]
    public void SceneDisplayAndSwitcherShowsItsSceneAndLoadsItsBuildIndices()
    {
        // Three build scenes are set, and each load builds a switcher named after the scene being
        // loaded.
        SceneManager.BuildScenes = new List<string> { "First", "Second", "Third" };
        SceneManager.SceneBuilder = name => new GameObject("Switcher").AddComponent<SceneDisplayAndSwitcher>().SceneDisplayName = name;
        try
        {
            SceneManager.Load("Second");
            Frames(0.1f);
            Assert.True(Shown("Current Scene:\nSecond"));

            // Mouse y counts from the bottom of the screen while GUI y counts from the top, so
            // Screen.height - 65 taps 65 pixels below the top edge.
            Tap(new Vector3(160, Screen.height - 65));   // on "Next"
            Assert.Equal("Third", SceneManager.GetActiveScene().name);
            Tap(new Vector3(60, Screen.height - 65));    // on "Previous"
            Assert.Equal("First", SceneManager.GetActiveScene().name);
            Assert.True(Shown("Current Scene:\nFirst"));
        }
        finally
        {
            // The scene list and builder are static, so they are restored for later tests.
            SceneManager.BuildScenes = new List<string>();
            SceneManager.SceneBuilder = null;
        }
    }
}
