/*
 * Drives one pooled car through a four-way crossing. Setup caches child components and per-type
 * lookup tables once, and SetRandomCar reskins the car and rebuilds its collider each time it is
 * sent. Update keeps the car in its lane and awards a point when it passes its exit line. Taps
 * toggle a brake through CarTapped and GoAgain, and collisions either chain same-direction cars
 * together or end the game. The direction, saved position, rotation and velocity read here are
 * written by CarManager.SendCar before each run.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Car : MonoBehaviour {

	public Rigidbody2D body;
	public ParticleSystem particles;
	public ParticleSystem fanfare;
	public ParticleSystem explode;
	/// <summary>
	/// Must be one of "left", "right", "up" or "down"; any other value means Update neither steers
	/// nor scores the car.
	/// </summary>
	public string direction;
	public bool hasGivenPoint;
	BaseObj car;
	public int carID;

	/// <summary>
	/// Target velocity the car returns to after braking; Update moves toward it by 0.1 per frame.
	/// </summary>
	public Vector2 savedVelocity;
	public bool crashed;
	public bool wasTapped;

	public int delayedID;

	public bool updateGoAgain;

	public Vector3 savedEuler;

	public float savedX;
	public float savedY;

	AudioSource blastSound;

	/// <summary>
	/// These three lists are parallel and indexed by car type, so they must stay the same length:
	/// index 2 selects block_2's sprite, the blue particle material and an exhaust x offset of
	/// -0.5.
	/// </summary>
	public List<string> carTypes;
	public List<string> carMaterials;
	public List<float> particlePositions;

	void Start () {
		
	}
	

	public void Setup(){
		body = gameObject.GetComponent<Rigidbody2D>();
		car = gameObject.GetComponent<BaseObj>();
		// Children are found by name, so the prefab must contain gasParticle, Blaster, Explode and
		// AudioBlast, or these lines throw.
		particles = gameObject.transform.Find("gasParticle").GetComponent<ParticleSystem>();
		fanfare = gameObject.transform.Find("Blaster").GetComponent<ParticleSystem>();
		explode = gameObject.transform.Find("Explode").GetComponent<ParticleSystem>();
		blastSound = gameObject.transform.Find("AudioBlast").GetComponent<AudioSource>();
		carTypes = new List<string>{"block_0",
			"block_1",
			"block_2",
			"block_3",
			"block_4",
			"block_5",
			"block_6"
		};

		carMaterials = new List<string>{
			"greenCircleParticle",
			"redCircleParticle",
			"blueCircleParticle",
			"orangeCircleParticle",
			"pinkCircleParticle",
			"tealCircleParticle",
			"purpleCircleParticle"
		};

		particlePositions = new List<float>{
			0.4f,
			-0.2f,
			-0.5f,
			0.3f,
			0.5f,
			0.9f,
			-0.2f
		};


		body.mass = Util.Rand(1000);

	}

	public void SetRandomCar(int forcedCar = -1){
		var rand = Util.Rand(carTypes.Count);

		if (forcedCar != -1){
			rand = forcedCar;
		}

		gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(carTypes[rand]);

		var col = gameObject.GetComponent<PolygonCollider2D>();
		var spr1 = gameObject.GetComponent<SpriteRenderer>().sprite;
		// Old paths are cleared before the path count is reset from the new sprite's physics
		// shape, so a sprite with fewer shapes keeps no outlines from the previous type.
		for (int i1=0;i1<col.pathCount;++i1)
			col.SetPath(i1, null);


		col.pathCount = spr1.GetPhysicsShapeCount();
		List<Vector2> physicsPath = new List<Vector2>();
		for (int i = 0; i < col.pathCount; i++)
		{
			physicsPath.Clear();
			spr1.GetPhysicsShape(i, physicsPath);
			col.SetPath(i, physicsPath.ToArray());
		}

		var ps = particles.GetComponent<ParticleSystemRenderer>();
		ps.material = Resources.Load(carMaterials[rand], typeof(Material)) as Material;

		ps = explode.GetComponent<ParticleSystemRenderer>();
		ps.material = Resources.Load(carMaterials[rand], typeof(Material)) as Material;

		// Only the exhaust's x offset changes per type; y and z keep the prefab values.
		particles.transform.localPosition = new Vector3(particlePositions[rand], particles.transform.localPosition.y, particles.transform.localPosition.z);

		// Re-enabling the collider and restoring full opacity undoes what a crash sets.
		car.gameObject.GetComponent<PolygonCollider2D>().enabled = true;
		gameObject.GetComponent<SpriteRenderer>().color = Util.GetColor("ffffff", 1f);
	}

	// Update is called once per frame
	void Update () {



		// Braked or crashed cars are left to physics. Otherwise the car eases back to its saved
		// speed on its own axis, and its other coordinate and its rotation are pinned. For
		// example, a left-moving car with a saved x speed of -1.2, braked to -0.5, loses 0.1 each
		// frame and reaches -1.2 after seven frames.
		if (!wasTapped && !crashed){
			switch(direction){
				case "left":
					if (body.velocity.x > savedVelocity.x) body.velocity = new Vector2(body.velocity.x -0.1f, body.velocity.y);
					car.y = savedY;
					break;
				case "right":
					if (body.velocity.x < savedVelocity.x) body.velocity = new Vector2(body.velocity.x +0.1f, body.velocity.y);
					car.y = savedY;
					break;
				case "up":
					if (body.velocity.y < savedVelocity.y) body.velocity = new Vector2(body.velocity.x, body.velocity.y +0.1f);
					car.x = savedX;
					break;
				case "down":
					if (body.velocity.y > savedVelocity.y) body.velocity = new Vector2(body.velocity.x, body.velocity.y -0.1f);
					car.x = savedX;
					break;
			}

			

			car.trans.eulerAngles = savedEuler;
		}


		bool add = false;
		// A car scores once per run, and never after the game is over.
		if (this.hasGivenPoint || GameVars.CoreInstance.gameIsOver) return;
		// Each direction has its own exit line; crossing it gives the point, flashes that
		// direction's line and plays the fanfare.
		if (direction == "left" && car.x <= -1.209) add = true;
		if (direction == "right" && car.x >= 1.209) add = true;
		if (direction == "up" && car.y >= 1.741) add = true;
		if (direction == "down" && car.y <= -0.735) add = true;

		if (add){
			GameVars.score += 1;
			GameVars.CoreInstance.FlashScore(true);
			hasGivenPoint = true;
			GameVars.CoreInstance.FlashLine(direction);
			fanfare.Play();
			blastSound.volume = 1;
			// Pitch is 1 plus the roll scaled by 0.01, so a roll of 50 plays at 1.5.
			blastSound.pitch = (float)(1+(Util.Rand(100)*0.01));
			blastSound.Play();
			Util.Vibrate(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
		}
	}

	/// <summary>
	/// The first tap brakes the car with drag 20. A second tap releases it at once through GoAgain,
	/// and Update then speeds it back up. Crashed cars ignore taps, and passing flash as false
	/// skips only the flash.
	/// </summary>
	public void CarTapped(bool flash = true){
		if (!crashed){
			if (flash)FlashCar();
			Util.Vibrate(MoreMountains.NiceVibrations.HapticTypes.Selection);
			if (wasTapped)
			{
				// Any pending GoAgain is cancelled so the release runs once.
				this.CancelInvoke("GoAgain");
				this.Invoke("GoAgain", 0);
			} else {
				body.drag = 20;
				wasTapped = true;
			}


		}
	}

	public void FlashCar(){
		var rend = GetComponent<Renderer>();

		// Tweens the shader's _FlashAmount from 1 to 0 over 0.3 seconds.
		LeanTween.value(this.gameObject, (float _val)=> {
			rend.material.SetFloat("_FlashAmount", _val);
		}, 1f, 0f, 0.3f); 
	}

	void GoAgain(){
		if(!crashed){
			body.drag = 0;
			wasTapped = false;
		}
	}

	void OnCollisionEnter2D(Collision2D col) {
		var other = col.gameObject.GetComponent<Car>();
			if (!other || !car) return;
			// A hit from a live car heading the same way is a queue bump, not a crash. Spin is
			// cleared on both cars. A moving car takes the other's saved velocity, 10% higher when
			// the other is not braked. A braked car stops but raises its own target to 1.1 times
			// the other's, so it leaves faster when released.
			if (other.direction == direction && !other.crashed){
				body.angularVelocity = 0;
				other.body.angularVelocity = 0;
				if (!wasTapped){
					if (other.wasTapped){
						body.velocity = other.savedVelocity * 1f;
					} else {
						body.velocity = other.savedVelocity * 1.1f;
					}
				} else {
					body.velocity = new Vector2(0,0);
					savedVelocity = other.savedVelocity * 1.1f;
				}
			} else if (!crashed) {
				explode.time = 0;
				explode.Play();
				body.constraints = RigidbodyConstraints2D.None;
				AudioSource crashSound = GetComponent<AudioSource>();
				crashSound.volume = 0.8f;
				crashSound.Play();
				FlashCar();
				car.gameObject.GetComponent<Rigidbody2D>().drag = 0.75f;
				car.gameObject.GetComponent<Rigidbody2D>().angularDrag = 1f;
				gameObject.GetComponent<SpriteRenderer>().color = Util.GetColor("ffffff", 0f);
				car.gameObject.GetComponent<PolygonCollider2D>().enabled = false;
				particles.Stop();
				crashed = true;
				GameVars.CoreInstance.GameEnd();
				Util.Vibrate(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
			}

		
	}
}
