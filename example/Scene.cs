// The host's part, done by the engine and the scene file in Unity: builds the scene that the
// scripts expect, then reads typed keys from standard input, one line a step, "KEYS FRAMES", and
// after each prints what a player would see.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds one playable scene and drives it: the constructor wires every object the scripts read,
/// Play feeds keys through Engine.Frame, and Status reads the result back.
/// </summary>
public class Scene {
	public GameControl control;
	public Credits credits;

	/// <summary>
	/// Lines that don't split into exactly two tokens are skipped, blank ones included; a second
	/// token that is not an integer makes int.Parse throw and ends the run. Reading stops when
	/// ReadLine returns null at end of input.
	/// </summary>
	public static void Main(){
		var scene = new Scene();
		string line;
		while((line = Console.ReadLine()) != null){
			var step = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(step.Length == 2){
				scene.Play(step[0], int.Parse(step[1]));
				Console.WriteLine(scene.Status());
			}
		}
	}

	public Scene(){
		// Must come first: every non-prefab GameObject joins Engine.objects when made, and Reset
		// clears that list, resets time and reseeds Random so each run repeats.
		Engine.Reset(1);
		var camera = new GameObject("camera");
		camera.transform.position = new Vector3(-60, 90, -60);
		camera.AddComponent<Camera>();
		var camzoom = camera.AddComponent<Camzoom>();
		camzoom.titlePos = new Vector3(0, 20, 0);
		camzoom.posOffset = new Vector3(-30, 35, -30);
		camzoom.heightZoom = new Vector3(-0.5f, 0.5f, -0.5f);

		control = new GameObject("game control").AddComponent<GameControl>();
		camzoom.gameControl = control;
		control.camzoom = camzoom;
		control.fanfares = Clips("fanfare");
		control.titletext = new Letter[3];
		for(int i = 0; i < 3; i++){
			control.titletext[i] = new GameObject("title letter").AddComponent<Letter>();
			control.titletext[i].transform.position = new Vector3(i * 4 - 4, 40, 0);
			new GameObject("cloud").AddComponent<Cloud>().transform.position = new Vector3(i * 30 - 30, 70, 20);
		}

		// Made as a prefab, so it stays out of Engine.objects and only copies of it run;
		// Physics.Step reads the SphereCollider of each Rigidbody, so a body needs both.
		var ball = new GameObject("ball", true){ layer = 8 };
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		var player = ball.AddComponent<Player>();
		player.startpos = new Vector3(2, 20, 2);
		player.inputForceScale = 1000;
		player.lateralDecay = 50;
		player.deathFallSpeed = 10;
		player.winlevel = 140;
		player.glisses = Clips("gliss");
		player.deathSound = new AudioClip("death");
		player.poofFab = new GameObject("poof", true);
		player.poofFab.AddComponent<Poof>();
		control.playerfab = ball;

		var pad = new GameObject("pad", true);
		pad.transform.localScale = new Vector3(3, 1, 3);
		pad.AddComponent<BoxCollider>();
		pad.AddComponent<MeshRenderer>();
		var bouncer = pad.AddComponent<Bouncer>();
		bouncer.matTemplate = new Material("pad");
		bouncer.boings = Clips("boing");

		string[] names = { "the ground", "the middle", "the top" };
		control.platforms = new Platform[3];
		// Platforms step up by 17 in x and 40 in y; a 26-high box centred at y 0, 40 and 80 has
		// its top face at 13, 53 and 93. Bounce grows 1600, 2000, 2400.
		for(int i = 0; i < 3; i++){
			var box = new GameObject("platform");
			box.transform.position = new Vector3(i * 17, i * 40, 0);
			box.transform.localScale = new Vector3(16, 26, 16);
			box.AddComponent<BoxCollider>();
			box.AddComponent<MeshRenderer>().sharedMaterial = new Material("platform");
			var platform = control.platforms[i] = box.AddComponent<Platform>();
			platform.level = i;
			platform.levelName = names[i];
			platform.bounce = 1600 + i * 400;
			platform.bouncerHeight = 0.52f;
			platform.platformColor = new Color(i / 2f, 1 - i / 2f, 0.5f);
			platform.padColorA = new Color(1, i / 3f, 0);
			platform.padColorB = new Color(1, 1, i / 3f);
			platform.padFab = pad;
			platform.gameControl = control;
			platform.bonkSounds = Clips("bonk");
		}

		control.leveltext = new GameObject("level text").AddComponent<GUIText>();
		// Engine.Frame runs only active objects, so these scripts stay idle until something
		// activates them.
		control.leveltext.gameObject.SetActive(false);
		control.credits = new GameObject("credits");
		control.credits.AddComponent<GUIText>();
		credits = control.credits.AddComponent<Credits>();
		credits.music = new AudioClip("credits music");
		control.credits.SetActive(false);
		control.potato = new GameObject("potato");
		control.potato.AddComponent<Potato>();
		control.potato.SetActive(false);
		var fader = new GameObject("fader");
		// Color's alpha defaults to 1, so the fader starts opaque; the renderer's material
		// property puts its own copy into sharedMaterial on first use, so Status reads follow
		// script changes.
		fader.AddComponent<MeshRenderer>().sharedMaterial = new Material("black"){ color = new Color(0, 0, 0) };
		control.fader = fader.AddComponent<Fader>();
	}

	/// <summary>
	/// Two clips per sound, e.g. "boing 1" and "boing 2", so printed sounds start with the base
	/// name.
	/// </summary>
	static AudioClip[] Clips(string name) => new[]{ new AudioClip(name + " 1"), new AudioClip(name + " 2") };

	// Holds the keys for the frames given; any key down on the first frame of a new letter.
	public void Play(string keys, int frames){
		// A lone "-" means no keys. Upper case matches KeyCode names, so "wd" holds W and D; other
		// letters only count towards anyKeyDown.
		keys = keys == "-" ? "" : keys.ToUpperInvariant();
		for(int i = 0; i < frames; i++){
			// Worked out before Input.keys is replaced, so only letters not held in the previous
			// call count: "D" after "D" gives no key down, "DW" after "D" does.
			Input.anyKeyDown = i == 0 && keys.Any(key => !Input.keys.Contains(key));
			Input.keys = keys;
			Engine.Frame();
		}
	}

	public string Status(){
		var player = control.player;
		var camera = control.camzoom.transform;
		return $"t {Time.time:F2}"
			+ (player != null ? $" | ball {player.transform.position} v {player.GetComponent<Rigidbody>().velocity}" : " | no ball")
			+ (control.leveltext.gameObject.activeSelf ? $" | level \"{control.leveltext.text}\"" : "")
			+ (control.titletext[0].gameObject.activeSelf ? " | title" : "")
			+ " | pads " + string.Join("/", control.platforms.Select(p => p.pads.Count + (p.isColored ? "*" : "")))
			+ $" | gravity {Physics.gravity.y:F1} | camera {camera.position} sky {camera.GetComponent<Camera>().backgroundColor.r:F2}"
			+ (credits.rolling ? $" | credits {credits.rolltime:F1} s" : "")
			+ (control.potato.activeSelf ? " | potato" : "")
			+ $" | poofs {Engine.objects.Count(o => o.GetComponent<Poof>() != null)}"
			+ $" | fade {control.fader.GetComponent<MeshRenderer>().sharedMaterial.color.a:F2}";
	}
}
