/*
 * Spawns cars from a pool of 25 and paces them through the crossing. Setup builds the pool and
 * turns gravity off. Begin and ResetBoard start SendCar, which reschedules itself with Invoke
 * after each car and shortens the gap as speedIncrementer grows. AllowCollisionTrigger arms a pair
 * of directions, one horizontal and one vertical, that the next two sends use back to back. Later
 * ordinary sends avoid those two directions and the previous one, and the game-over flag stops
 * further sends.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CarManager : MonoBehaviour {
	
	public GameObject board;

	public List<BaseObj> cars;

	public int carLoc;
	public int carAmt;

	/// <summary>
	/// Base gap in seconds between ordinary sends, before speedIncrementer shortens it.
	/// </summary>
	double sendSpd = 3;

	public float carSpeed;

	public float speedIncrementer;

	public string prevDirection;
	public string prevDirectionOpposite;
	bool sendCollision = true;

	/// <summary>
	/// Pending pair choices: 0 or 1 picks the way, and -1 means already used. Both start at 0, so
	/// the very first send also opens with a left-then-up pair.
	/// </summary>
	int sendCollisionTypeA;
	int sendCollisionTypeB;

	string collisionTypeA;
	string collisionTypeB;

	/// <summary>
	/// Seconds after a pair starts before the next pair is armed.
	/// </summary>
	public float AllowCollisionTime = 4;

	public List<string> directions = new List<string>{"left", "right", "up", "down" };

	void Start () {

	}
	

	public void Setup(){
		speedIncrementer = 0;
		// Gravity is cleared so cars move only by the velocities SendCar gives them.
		Physics2D.gravity = new Vector3(0,0,0);
		board = GameObject.Find("GameBoard");
		MakeCars(25);
	}

	public void Begin(){
		SetSpeed(2);
		SendCar();
	}

	public void End(){
		for (int i=0;i<cars.Count;++i){
			cars[i].gameObject.SetActive(false);
		}
	}

	public void ResetBoard(bool continueUsed = false){
		if (continueUsed){
			// A continue keeps the score and eases the pace back by 0.5, floored at 0.
			speedIncrementer = speedIncrementer-0.5f;
			if (speedIncrementer < 0) speedIncrementer = 0;
			GameVars.CoreInstance.hasUsedContinue = true;
		} else {
			GameVars.score = 0;
			speedIncrementer = 0;
			GameVars.CoreInstance.hasUsedContinue = false;
		}

		for (int i=0;i<cars.Count;++i){
				cars[i].gameObject.SetActive(false);
		}



		// Cancelling the pending trigger and arming one now makes the next sends open with a fresh
		// pair.
		this.CancelInvoke("AllowCollisionTrigger");

		AllowCollisionTrigger();

		GameVars.CoreInstance.gameIsOver = false;

		// After a continue, the first car waits one second.
		if (continueUsed){
			SendDelayedCar();
			GameVars.CoreInstance.ToggleMusic(true);
			GameVars.CoreInstance.FlashScore(true);
		} else {
			SendCar();
			GameVars.CoreInstance.RestartMusic();
			GameVars.CoreInstance.FlashScore(false);
		}
	}

	public void SetSpeed(double amt){
		carSpeed = (float)amt;
	}

	public void SendDelayedCar(){
		this.Invoke("SendCar", 1);
	}

	public void SendCar(){
		Debug.Log("SHOULD SEND " + GameVars.CoreInstance.gameIsOver);
		if (GameVars.CoreInstance.gameIsOver) return;
		// Cars are reused round-robin, so a car still on the board is taken over and placed again.
		var car = cars[carLoc];
		var car_car = car.gameObject.GetComponent<Car>();
		car.trans.SetParent(board.transform);
		car.gameObject.SetActive(true);

		// On first open the type is fixed: type 1 only while the horizontal choice is pending at
		// 0, otherwise type 0.
		if (PlayerData.saveData.firstOpen){
			if (sendCollisionTypeA == 0){
				car_car.SetRandomCar(1);
			} else {
				car_car.SetRandomCar(0);
			}
		} else {
			car_car.SetRandomCar();
		}

		var dir = directions[Util.Rand(directions.Count)];


		Debug.Log("CHECK VALUES: " + sendCollisionTypeA + "  " + sendCollisionTypeB);


		//left right
		if (sendCollisionTypeA != -1){
			if (sendCollisionTypeA == 0) dir = "left";
			if (sendCollisionTypeA == 1) dir = "right";
			collisionTypeA = dir;
			sendCollisionTypeA = -1;
		} else if (sendCollisionTypeB!= -1){
			if (sendCollisionTypeB == 0) dir = "up";
			if (sendCollisionTypeB == 1) dir = "down";
			collisionTypeB = dir;
			sendCollisionTypeB = -1;
		}

		if (!sendCollision){
			Debug.Log("RUNNING LOOP "+collisionTypeA + "  " + collisionTypeB);
			// Outside a pair the direction is rerolled until it differs from both pair directions
			// and the last one. These exclude at most three of the four directions, so the loop
			// ends.
			while (dir == collisionTypeA || dir == collisionTypeB || dir == prevDirection){
				dir = directions[Util.Rand(directions.Count)];
			}
		}

		if (sendCollisionTypeA == -1 && sendCollisionTypeB == -1)
			sendCollision = false;


		prevDirection = dir;

		Debug.Log("SENDING DIRECTION: " + dir + "  " + collisionTypeA+ "  " + collisionTypeB);

		

		// Speed before its sign is applied: 1.0 plus speedIncrementer horizontally, 1.5 going up
		// and 1.2 going down. First open makes horizontal 0.2 slower and up 0.25 faster. For
		// example, speedIncrementer 0.5 going up gives 2.0.
		float speed = this.carSpeed;
		speed = 1.2f+speedIncrementer;
		if (dir == "left" || dir == "right"){
			speed = 1f+speedIncrementer;
			if (PlayerData.saveData.firstOpen)speed -= 0.2f;
		} else if (dir == "up") {
			speed = 1.5f+speedIncrementer;
			if (PlayerData.saveData.firstOpen)speed += 0.25f;
		}

		// Each direction has a fixed start point and rotation, and left and down get negative
		// speed.
		switch (dir){
			case "left":
				car.y = 0.82;
				car.x = 3.833;
				car.trans.eulerAngles = new Vector3(0,0,0);
				speed = speed*-1;
				car.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
				prevDirectionOpposite = "right";
				break;
			case "right":
				car.y = 0.16;
				car.x = -3.833;
				car.trans.eulerAngles = new Vector3(0,0,180);
				car.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
				prevDirectionOpposite = "left";
				break;
			case "up":
				car.y = -5.66;
				car.x = 0.317;
				car.trans.eulerAngles = new Vector3(0,0,-90);
				car.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, speed);
				prevDirectionOpposite = "down";
				break;
			case "down":
				car.y = 5.57;
				car.x = -0.32817;
				car.trans.eulerAngles = new Vector3(0,0,90);
				speed = speed*-1;
				car.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, speed);
				prevDirectionOpposite = "up";
				break;
		}


		// Car.Update pins and restores these saved values, so they are written after placement.
		car_car.carID = carLoc;
		car_car.savedX = (float)car.x;
		car_car.savedY = (float)car.y;
		car_car.savedEuler = car.trans.eulerAngles;
		car_car.direction = dir;
		car_car.hasGivenPoint = false;


		car_car.particles.Play();

		car_car.crashed = false;
		car_car.wasTapped = false;
		car_car.savedVelocity = car.gameObject.GetComponent<Rigidbody2D>().velocity;
		car.gameObject.GetComponent<Rigidbody2D>().drag = 0;
		car.gameObject.GetComponent<Rigidbody2D>().angularDrag = 0;
		car.gameObject.GetComponent<Rigidbody2D>().angularVelocity = 0;

		// Wraps after 24, matching the 25 cars made in Setup.
		carLoc++;
		if (carLoc > 24){
			carLoc = 0;
		}

		carAmt++;
		// On first open, ordinary sends stop here, so no next car is scheduled and the pace does
		// not rise.
		if (PlayerData.saveData.firstOpen && !sendCollision){
			return; //ENDS THE METHOD
		}
		// The gap is 3 minus speedIncrementer times a random value up to speedIncrementer, floored
		// at 0.3 seconds. For example, at 1.0 the gap falls between 2 and 3 seconds, and at 2.0 it
		// can drop to the floor.
		float decreaseSpeed = speedIncrementer*UnityEngine.Random.Range(0, speedIncrementer);
		float speedToCheck = (float)this.sendSpd-decreaseSpeed;

		if (speedToCheck < 0.3f) speedToCheck = 0.3f;

		// Mid-pair, the second car follows immediately and the next pair is armed
		// AllowCollisionTime seconds later. Otherwise the next car waits the computed gap.
		if (sendCollision){
			this.Invoke("SendCar", 0f);
			this.Invoke("AllowCollisionTrigger",this.AllowCollisionTime);
			if (AllowCollisionTime == 6) AllowCollisionTime = 4;
		}
		else {
			Debug.Log("TOTAL SEND SPEED IS " + speedToCheck + "  gv: " + GameVars.score);
			this.Invoke("SendCar", speedToCheck);
			sendCollision = false;
		}

		// Pace rises by 0.1 per car until it passes 1.5, then by 0.01.
		if (speedIncrementer > 1.5f){
			speedIncrementer += 0.01f;
		} else {
			speedIncrementer += 0.1f;
		}

	}

	public void DelayedSend(){
		this.Invoke("SendCar", 1);
	}

	public void AllowCollisionTrigger(){
		sendCollision = true;
		sendCollisionTypeA = Util.Rand(2);
		sendCollisionTypeB = Util.Rand(2);
	}


	/// <summary>
	/// Each pooled car is built from the CarSender resource, set up once, and kept inactive until
	/// sent.
	/// </summary>
	public void MakeCars(int _amt){

		for (int i=0;i<_amt;++i){
			GameObject go = (GameObject)Instantiate(Resources.Load("CarSender"));
			var car = go.GetComponent<BaseObj>();
			var car_car = car.gameObject.GetComponent<Car>();
			car_car.Setup();
			go.SetActive(false);
			cars.Add(car);
		}
	}


}
