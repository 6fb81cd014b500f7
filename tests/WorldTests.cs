/*
 * Drives a booted level through a test host and checks how its world objects react: props that
 * unfreeze and score when hit, people, vehicles, animals, the camera and the sound manager. Each
 * test starts in a playing level, advances simulated time with Host.Frame and Host.Wait, and
 * raises contacts with Hit, Host.Collide and Host.Separate. It reads the score back from the
 * ScoreLabel text. Scores add up within a test, so each expected total depends on every earlier
 * hit in that test.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The world objects of a level, from the player's contacts and their own updates.
/// </summary>
public class WorldTests : GameTest
{
	/// <summary>
	/// Every test begins in a running level; the phone test later resets and boots again for
	/// another platform.
	/// </summary>
	public WorldTests()
	{
		Boot();
		Play();
	}

	/// <summary>
	/// The tests use Unity's overloaded bool conversion on the result, so Assert.True or
	/// Assert.False on a GameObject checks whether it exists and hasn't been destroyed.
	/// </summary>
	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	static GameObject Player
	{
		// Found by tag each time it is read, so it follows the current level after a reset.
		get { return GameObject.FindWithTag("Player"); }
	}

	/// <summary>
	/// A world object made as the host makes its props.
	/// </summary>
	static GameObject Prop(string name)
	{
		// Each prop gets a collider, a rigidbody and a renderer before its ObjectScript. The tests
		// that use it step a frame before hitting it.
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<Renderer>();
		go.AddComponent<ObjectScript>();
		return go;
	}

	[Fact]
	public void A_hit_prop_unfreezes_scores_once_a_second_and_plays_its_effect()
	{
		// The tree starts frozen and kinematic. Two quick hits release it but score 50 only once,
		// and a third hit more than a second later scores again, for 100.
		GameObject tree = Find("Tree");
		Assert.Equal(RigidbodyConstraints.FreezeAll, tree.rigidbody.constraints);
		Assert.True(tree.rigidbody.isKinematic);
		Hit("Tree");
		Hit("Tree");
		Assert.Equal(RigidbodyConstraints.None, tree.rigidbody.constraints);
		Assert.Equal("Score: 50", Text("ScoreLabel"));
		Host.Wait(1.1f);
		Hit("Tree");
		Assert.Equal("Score: 100", Text("ScoreLabel"));

		// The hit uses the name Hydrant, but the object is found as Hydrant1. The water child made
		// by the hit is gone after 3.6 seconds.
		Hit("Hydrant");
		GameObject hydrant = Find("Hydrant1");
		Assert.True(hydrant.audio.isPlaying);
		Assert.True(Find("Water"));
		Host.Wait(3.6f);
		Assert.Equal(0, hydrant.transform.childCount);
	}

	[Fact]
	public void A_football_is_taken_and_a_person_dies_once_out_of_view()
	{
		Hit("football");
		// The ball is gone only after a frame has passed.
		Host.Frame();
		Assert.False(Find("football"));

		GameObject person = Find("Male");
		Hit("Male");
		Assert.True(person.animation.IsPlaying("die"));
		// The dying person stays while it is seen; only the invisibility message, followed by a
		// frame, removes it.
		Host.Frame();
		Assert.True(person);
		person.SendMessage("OnBecameInvisible");
		Host.Frame();
		Assert.False(person);
	}

	[Fact]
	public void A_plane_prop_explodes_and_a_barrel_opens()
	{
		GameObject plane = Prop("PaperPlane");
		// The position is set so the explosion clone can be checked to appear at the same point.
		plane.transform.position = new Vector3(3, 4, 5);
		GameObject barrel = Prop("Barrel6");
		// This is an inactive Fire child under the barrel. The hit is expected to switch it on and
		// to add a Barrel7 object.
		GameObject fire = new GameObject("Fire");
		fire.transform.parent = barrel.transform;
		fire.SetActive(false);
		Host.Frame();
		Hit("PaperPlane");
		Hit("Barrel6");
		Assert.Equal(new Vector3(3, 4, 5), Find("explosion05(Clone)").transform.position);
		Assert.True(Find("Barrel7"));
		Assert.True(fire.activeSelf);
		Host.Wait(1.1f);
		// By now the plane prop is destroyed, and the two hits have scored 50 each.
		Assert.False(plane);
		Assert.Equal("Score: 100", Text("ScoreLabel"));
	}

	[Fact]
	public void A_ragdoll_goes_limp_when_the_player_enters_and_stays_limp_after_the_hit()
	{
		// The ragdoll has a trigger collider, a playing walk clip and a child arm with its own
		// body. ObjectScript must make that body kinematic within the first frame.
		GameObject ragdoll = new GameObject("Ragdoll");
		ragdoll.AddComponent<BoxCollider>().isTrigger = true;
		ragdoll.AddComponent<Renderer>();
		ragdoll.AddComponent<Animation>().AddClip(new AnimationClip(), "walk");
		ragdoll.animation.Play("walk");
		GameObject arm = new GameObject("Arm");
		arm.transform.parent = ragdoll.transform;
		arm.AddComponent<Rigidbody>();
		ragdoll.AddComponent<ObjectScript>();
		Host.Frame();
		Assert.True(arm.rigidbody.isKinematic);

		// The player enters, a frame passes, then the player leaves. The arm goes physical, the
		// animation stops, the trigger collider is removed and 50 is scored once.
		Host.Collide(ragdoll, Player);
		Host.Frame();
		Host.Separate(ragdoll, Player);
		Assert.False(arm.rigidbody.isKinematic);
		Assert.False(ragdoll.animation.isPlaying);
		Assert.Null(ragdoll.GetComponent<BoxCollider>());
		Assert.Equal("Score: 50", Text("ScoreLabel"));
	}

	[Fact]
	public void A_prop_is_physical_while_seen_and_freezes_once_still_out_of_view()
	{
		GameObject ball = Find("football");
		ball.SendMessage("OnBecameVisible");
		Assert.False(ball.rigidbody.isKinematic);
		ball.SendMessage("OnBecameInvisible");
		Host.Wait(0.5f);
		Assert.False(ball.rigidbody.isKinematic);

		// Out of view, the ball stays physical while it moves. Once gravity is cut and its
		// velocity zeroed, it turns kinematic half a second later.
		ball.rigidbody.useGravity = false;
		ball.rigidbody.velocity = Vector3.zero;
		Host.Wait(0.5f);
		Assert.True(ball.rigidbody.isKinematic);
	}

	[Fact]
	public void A_boat_is_frozen_until_hit_then_its_load_falls_and_scores_only_from_the_water()
	{
		GameObject boat = Find("Boat");
		GameObject crate = Find("Crate");
		Assert.Equal(RigidbodyConstraints.FreezeAll, boat.rigidbody.constraints);
		Hit("Boat");
		// After a hit the boat can move in X and Z and turn about Y, but it can't change height or
		// tip over.
		Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, boat.rigidbody.constraints);
		// The crate's animation stops, and it becomes a body of mass 40 that drops below -0.5
		// within half a second.
		Assert.False(crate.animation.isPlaying);
		Assert.Equal(40, crate.rigidbody.mass);
		Host.Wait(0.5f);
		Assert.True(crate.transform.position.y < -0.5f);
		// The push from the hit lasts 2 seconds.
		Host.Wait(1.6f);
		// The crate is then placed, still, above the player. Its velocity stays zero, showing that
		// no push from the boat hit is left after 2.1 seconds in total.
		crate.rigidbody.useGravity = false;
		crate.rigidbody.velocity = Vector3.zero;
		crate.transform.position = Player.transform.position + Vector3.up;
		Host.Wait(0.1f);
		Assert.Equal(Vector3.zero, crate.rigidbody.velocity);

		// A hit on land scores nothing. After the crate touches the Lake and the one-second gap
		// has passed, a hit scores 50.
		Hit("Crate");
		Assert.Equal("Score: 0", Text("ScoreLabel"));
		Host.Collide(crate, Find("Lake"));
		Host.Wait(1.1f);
		Hit("Crate");
		Assert.Equal("Score: 50", Text("ScoreLabel"));
	}

	[Fact]
	public void The_pad_runs_the_helicopter_and_the_lift_rises_then_drops_to_the_ground()
	{
		Huey heli = Find("Huey").GetComponent<Huey>();
		// Touching the pad starts the rotor animation and its sound; leaving the pad stops both.
		Hit("PalletPad");
		Assert.True(heli.animation.IsPlaying("rotor"));
		Assert.True(heli.audio.isPlaying);
		Host.Separate(Find("PalletPad"), Player);
		Assert.False(heli.animation.isPlaying);
		Assert.False(heli.audio.isPlaying);

		GameObject lift = Find("Lift");
		// The lift reaches about 3 within half a second, and is back at 0 within 0.2 seconds of
		// the player leaving it.
		lift.GetComponent<PalletScript>().Elevate();
		Host.Wait(0.5f);
		Assert.InRange(lift.transform.position.y, 2.9f, 3.1f);
		Host.Separate(lift, Player);
		Host.Wait(0.2f);
		Assert.Equal(0, lift.transform.position.y);
	}

	[Fact]
	public void The_plane_flies_its_path_is_knocked_off_and_is_back_after_five_seconds()
	{
		GameObject plane = Find("Plane");
		Host.Wait(1.5f);
		Assert.True(plane.transform.position.x > -30);
		Assert.Equal(10, plane.transform.position.y, 3);
		// Two hits score once. The plane falls below 9, and 5.1 seconds after the hit it is a
		// trigger without gravity, back at height 10 half a second later.
		Hit("Plane");
		Hit("Plane");
		Assert.Equal("Score: 50", Text("ScoreLabel"));
		Host.Wait(1);
		Assert.True(plane.transform.position.y < 9);
		Host.Wait(4.1f);
		Assert.True(plane.collider.isTrigger);
		Assert.False(plane.rigidbody.useGravity);
		Host.Wait(0.5f);
		Assert.Equal(10, plane.transform.position.y, 3);
		Assert.True(plane.transform.position.x > -30);
	}

	[Fact]
	public void An_activated_rocket_rises_and_is_removed_above_100()
	{
		GameObject rocket = Find("Rocket");
		Host.Wait(0.5f);
		// The rocket stays on the ground until Activate, which adds a Flame and plays a sound. It
		// is gone 1.2 seconds later.
		Assert.Equal(0, rocket.transform.position.y);
		rocket.GetComponent<RocketScript>().Activate();
		Assert.True(Find("Flame"));
		Assert.True(rocket.audio.isPlaying);
		Host.Wait(0.2f);
		Assert.True(rocket.transform.position.y > 1);
		Host.Wait(1);
		Assert.False(rocket);
	}

	[Fact]
	public void Animals_walk_attack_the_player_and_walk_again_after_three_seconds()
	{
		Transform lion = Find("Lion").transform;
		Transform spider = Find("Spider").transform;
		// Both face 90 degrees about Y, so their steps follow fixed directions. In half a second
		// the lion moves 2 units toward its local left and the spider 2 units backward.
		lion.eulerAngles = new Vector3(0, 90, 0);
		spider.eulerAngles = new Vector3(0, 90, 0);
		Vector3 lionStart = lion.position;
		Vector3 spiderStart = spider.position;
		Host.Wait(0.5f);
		Assert.True(Vector3.Distance(lionStart + lion.TransformDirection(Vector3.left) * 2, lion.position) < 0.01f);
		Assert.True(Vector3.Distance(spiderStart - spider.forward * 2, spider.position) < 0.01f);
		// The two attacks score 50 each. The lion stays still for 2.9 seconds, and both are
		// walking again by 3.1.
		Hit("Lion");
		Hit("Spider");
		Assert.True(lion.animation.IsPlaying("roar"));
		Assert.True(spider.animation.IsPlaying("attack"));
		Assert.Equal("Score: 100", Text("ScoreLabel"));
		Vector3 lionStopped = lion.position;
		Host.Wait(2.9f);
		Assert.Equal(lionStopped, lion.position);
		Host.Wait(0.2f);
		Assert.True(lion.animation.IsPlaying("walk"));
		Assert.True(spider.animation.IsPlaying("walk"));
		Assert.NotEqual(lionStopped, lion.position);
	}

	[Fact]
	public void Trains_run_turn_at_the_ends_and_a_new_group_comes_after_a_hit()
	{
		GameObject car = Find("Train1");
		Host.Wait(2.1f);
		Assert.Equal(-30, car.rigidbody.velocity.x, 3);
		Host.Wait(1);
		// Hitting the left end stops Train2 at once, and about 2.1 seconds later Train1 runs at
		// +30.
		Host.Collide(Find("TrainEndLeft"), car);
		Assert.Equal(0, Find("Train2").rigidbody.velocity.x);
		Host.Wait(2.1f);
		Assert.Equal(30, car.rigidbody.velocity.x, 3);

		// Hit within a second of its departure.
		Host.Wait(0.5f);
		// The hit scores 50, drops the car under gravity and frees Train2. 5.2 seconds later the
		// Trains group is replaced by a clone.
		Hit("Train1");
		Assert.Equal("Score: 50", Text("ScoreLabel"));
		Assert.True(car.rigidbody.useGravity);
		Assert.Equal(RigidbodyConstraints.None, Find("Train2").rigidbody.constraints);
		Host.Wait(5.2f);
		Assert.True(Find("Trains(Clone)"));
		Assert.False(Find("Trains"));
	}

	[Fact]
	public void A_path_vehicle_at_its_end_leaves_the_path_falls_and_is_removed()
	{
		GameObject truck = Find("Truck");
		Host.Wait(0.5f);
		Assert.True(truck.transform.position.x > -30);
		// At VehicleEnd, hoMove is removed after a frame and the collider becomes solid. The truck
		// then falls below 9 and is gone 1.1 seconds after the end.
		Host.Collide(Find("VehicleEnd"), truck);
		Host.Frame();
		Assert.Null(truck.GetComponent<hoMove>());
		Assert.False(truck.collider.isTrigger);
		Host.Wait(0.5f);
		Assert.True(truck.transform.position.y < 9);
		Host.Wait(0.6f);
		Assert.False(truck);
	}

	[Fact]
	public void The_camera_swings_in_turns_with_the_mouse_eases_back_and_follows_a_ragdoll()
	{
		CameraScript camera = Find("Camera").GetComponent<CameraScript>();
		// startingRotation is true while the camera swings in, and false after 2.5 seconds.
		Assert.True(camera.startingRotation);
		// Steps of 2.5 degrees from here pass over the angles 0 to 1.
		camera.transform.eulerAngles = new Vector3(10, 1.5f, 0);
		Host.Wait(2.5f);
		Assert.False(camera.startingRotation);
		Vector3 rest = camera.transform.position;
		// The mouse is pressed and moved for one frame, which moves the camera more than 0.5 from
		// rest. Three seconds later it is back within 0.1.
		Host.SetMouse(true, 5);
		Host.Frame();
		Host.SetMouse(false, 0);
		Assert.True(Vector3.Distance(rest, camera.transform.position) > 0.5f, "A " + rest + " " + camera.transform.position);
		Host.Wait(3);
		Assert.True(Vector3.Distance(rest, camera.transform.position) < 0.1f);

		Transform lion = Find("Lion").transform;
		// After SetupForRagdoll, the camera keeps its offset to the lion within 0.1 as time
		// passes.
		camera.SetupForRagdoll(lion);
		Vector3 offset = camera.transform.position - lion.position;
		Host.Wait(0.5f);
		Assert.True(Vector3.Distance(offset, camera.transform.position - lion.position) < 0.1f);
	}

	[Fact]
	public void The_camera_turns_by_touch_on_phones()
	{
		// Reset clears the level the constructor booted, and the scenes are registered before
		// booting as Android.
		Host.Reset();
		Scenes.Register();
		Boot(RuntimePlatform.Android);
		Play();
		Transform camera = Find("Camera").transform;
		Host.Wait(2.5f);
		Vector3 rest = camera.position;
		// One moved touch with a 50-pixel sideways delta, held for one frame, swings the camera
		// much as a mouse drag does.
		Touch touch = new Touch();
		touch.phase = TouchPhase.Moved;
		touch.deltaPosition = new Vector2(50, 0);
		Host.SetTouches(touch);
		Host.Frame();
		Host.SetTouches();
		Assert.True(Vector3.Distance(rest, camera.position) > 0.5f);
	}

	[Fact]
	public void Each_sound_sets_its_clip_on_its_source_and_the_music_rotates()
	{
		SoundManager sound = SoundManager.SharedController();
		// The shared manager starts with the first music clip playing, and each effect call puts
		// its clip on its own source.
		Assert.Same(sound.backgroundMusics[0], sound.backgroundSource.clip);
		Assert.True(sound.backgroundSource.isPlaying);
		sound.PlayMetalSound();
		Assert.Same(sound.metalCollisionClip, sound.hitSource.clip);
		Assert.True(sound.hitSource.isPlaying);
		sound.PlayFootballSound();
		Assert.Same(sound.footballClip, sound.effects2Source.clip);
		// Going home and then playing again each move the music on by one, to the second and then
		// the third clip. The manager is fetched again after each tap.
		TapAll("PauseButton", "HomeButton");
		Assert.Same(SoundManager.SharedController().backgroundMusics[1], SoundManager.SharedController().backgroundSource.clip);
		Tap("PlayButton");
		Assert.Same(SoundManager.SharedController().backgroundMusics[2], SoundManager.SharedController().backgroundSource.clip);
	}
}
