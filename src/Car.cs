/*
 * Controls a car through four WheelColliders and copies each collider's pose to its wheel mesh
 * every frame. With isInCar set and isBot clear, W, S, A, D and Space drive, reverse, steer and
 * brake, switching between idle and drive sounds. With isBot set, the car steers toward nextNode
 * and, on reaching it, asks that CarNode for the next one. LeaveCar and WheelsUpdate are public
 * and zero the motor torque or recentre the steering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Car : MonoBehaviour
{
    /// <summary>
    /// Indices 0 and 1 are the steered wheels; all four take torque and brakes, and wheelMeshes
    /// must follow the same order.
    /// </summary>
    public Transform[] wheelColliders = new Transform[4];
    public Transform[] wheelMeshes = new Transform[4];
    public float carSpeed;
    public Transform centerOfMass;
    GameObject gameScripts;
    GameObject[] carNodes;
    public GameObject nextNode;
    public bool isInCar;
    public bool isBot;
    AudioSource driveAudio;
    AudioSource idleAudio;
    AudioSource hitAudio;
    public AudioClip carAccelerate;
    bool isAccelerate;
    public AudioClip carEngineIdle;
    public AudioClip carAccelerateDown;
    public AudioClip carEngineRide;
    public AudioClip carHit;
    public AudioClip carKeyLoop;
    public AudioClip carKeyStart;
    bool isEngine;
    int startTry;
    int startLoops;
    bool isStartDelay;
    int wheelsAngle = 40;

    void Start ()
    {
        gameScripts = GameObject.FindGameObjectWithTag("Scripts");
        carNodes = GameObject.FindGameObjectsWithTag("CarNode");
        // Requires at least three AudioSources, used in component order as drive, idle and hit
        // sounds.
        AudioSource[] sources = GetComponents<AudioSource>();
        driveAudio = sources[0];
        idleAudio = sources[1];
        hitAudio = sources[2];
        // Integer Random.Range excludes its maximum, so this is 2 or 3.
        startTry = Random.Range(2, 4);
        startLoops = 3;
        isEngine = true;
        // A car placed without a starting node picks a random object tagged "CarNode".
        if (nextNode == null)
        {
            nextNode = carNodes[Random.Range(0, carNodes.Length)];
        }
	}

    void Awake()
    {

    }

    void Update ()
    {
        for (int i = 0; i < 4; i++)
        {
            Quaternion rot;
            Vector3 pos;
            wheelColliders[i].GetComponent<WheelCollider>().GetWorldPose(out pos, out rot);
            wheelMeshes[i].position = pos;
            wheelMeshes[i].rotation = rot;
        }
        if (isInCar && isEngine && !isBot)
        {
            // The car drives along -transform.forward: W applies negative torque and S positive. S
            // therefore brakes at 1500 while the car still rolls along -forward (negative dot
            // product) and only reverses once it has stopped or already moves backward.
            if (Input.GetKey(KeyCode.S))
            {
                if (Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward) < 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 1500f;
                    }
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                        wheelColliders[i].GetComponent<WheelCollider>().motorTorque = carSpeed;
                    }
                }
            }
            // Pressing a drive key swaps the idle sound for the drive sound. Releasing one clears
            // torque and brakes, and returns to the idle sound only if the other key is not held.
            if (Input.GetKeyDown(KeyCode.S))
            {
                idleAudio.Stop();
                driveAudio.Play();
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                    wheelColliders[i].GetComponent<WheelCollider>().motorTorque = 0;
                }
                if (!Input.GetKey(KeyCode.W))
                {
                    idleAudio.Play();
                    driveAudio.Stop();
                }
            }
            // Mirrors the S case: W brakes while the car rolls along +forward and otherwise
            // applies -carSpeed.
            if (Input.GetKey(KeyCode.W))
            {
                if (Vector3.Dot(GetComponent<Rigidbody>().velocity, transform.forward) > 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 1500f;
                    }
                }
                else
                {
                    for (int i = 0; i < 4; i++)
                    {
                        wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                        wheelColliders[i].GetComponent<WheelCollider>().motorTorque = -carSpeed;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                idleAudio.Stop();
                driveAudio.Play();
            }
            if (Input.GetKeyUp(KeyCode.W))
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                    wheelColliders[i].GetComponent<WheelCollider>().motorTorque = 0;
                }
                if (!Input.GetKey(KeyCode.S))
                {
                    idleAudio.Play();
                    driveAudio.Stop();
                }
            }
            // Steering is on or off: key down sets ±wheelsAngle on the front wheels, and key up
            // sets it back to 0 and rotates the meshes back.
            if (Input.GetKeyDown(KeyCode.A))
            {
                wheelColliders[0].GetComponent<WheelCollider>().steerAngle = -wheelsAngle;
                wheelColliders[1].GetComponent<WheelCollider>().steerAngle = -wheelsAngle;
                wheelMeshes[0].transform.Rotate(0f, -wheelsAngle, 0f);
                wheelMeshes[1].transform.Rotate(0f, -wheelsAngle, 0f);
            }
            if (Input.GetKeyUp(KeyCode.A))
            {
                wheelColliders[0].GetComponent<WheelCollider>().steerAngle = 0;
                wheelColliders[1].GetComponent<WheelCollider>().steerAngle = 0;
                wheelMeshes[0].transform.Rotate(0f, wheelsAngle, 0f);
                wheelMeshes[1].transform.Rotate(0f, wheelsAngle, 0f);
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                wheelColliders[0].GetComponent<WheelCollider>().steerAngle = wheelsAngle;
                wheelColliders[1].GetComponent<WheelCollider>().steerAngle = wheelsAngle;
                wheelMeshes[0].transform.Rotate(0f, wheelsAngle, 0f);
                wheelMeshes[1].transform.Rotate(0f, wheelsAngle, 0f);
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                wheelColliders[0].GetComponent<WheelCollider>().steerAngle = 0;
                wheelColliders[1].GetComponent<WheelCollider>().steerAngle = 0;
                wheelMeshes[0].transform.Rotate(0f, -wheelsAngle, 0f);
                wheelMeshes[1].transform.Rotate(0f, -wheelsAngle, 0f);
            }
            // Space holds a brake torque of 2000 on all wheels until it is released; it leaves
            // motorTorque unchanged.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 2000;
                }
            }
            if (Input.GetKeyUp(KeyCode.Space))
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                }
            }
        }
        if (isBot && isEngine)
        {
            // Compares the bearing to nextNode with -forward, the driving direction. Within 10
            // degrees the front wheels are straightened; otherwise they turn fully by wheelsAngle.
            if (Vector3.Angle(nextNode.transform.position - transform.position, -transform.forward) > 10f)
            {
                // AngleDir is measured against +forward, so the steer sign is flipped for the
                // driving direction. Forward (0,0,1) and target (1,0,0) give cross (0,1,0) and
                // sign +1, so steering goes to -wheelsAngle.
                if (AngleDir(transform.forward, nextNode.transform.position - transform.position) < 0f)
                {
                    wheelColliders[0].GetComponent<WheelCollider>().steerAngle = wheelsAngle;
                    wheelColliders[1].GetComponent<WheelCollider>().steerAngle = wheelsAngle;
                }
                else
                {
                    wheelColliders[0].GetComponent<WheelCollider>().steerAngle = -wheelsAngle;
                    wheelColliders[1].GetComponent<WheelCollider>().steerAngle = -wheelsAngle;
                }
            }
            else
            {
                wheelColliders[0].GetComponent<WheelCollider>().steerAngle = 0;
                wheelColliders[1].GetComponent<WheelCollider>().steerAngle = 0;
            }
            // Within 5 units the node counts as reached, and the next one comes from its CarNode
            // component.
            if (Vector3.Distance(transform.position, nextNode.transform.position) < 5f)
            {
                nextNode = nextNode.GetComponent<CarNode>().GetNextNode();
            }
            // Slows down near nodes: with carSpeed 300 the torque is -30 within 15 units and -200
            // farther away.
            if (Vector3.Distance(transform.position, nextNode.transform.position) < 15f)
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                    wheelColliders[i].GetComponent<WheelCollider>().motorTorque = -carSpeed / 10f;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelColliders[i].GetComponent<WheelCollider>().brakeTorque = 0;
                    wheelColliders[i].GetComponent<WheelCollider>().motorTorque = -carSpeed / 1.5f;
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Impacts play at volume 0.3 while the car is occupied and at full volume otherwise.
        if (isInCar)
        {
            hitAudio.PlayOneShot(carHit, 0.3f);
        }
        else
        {
            hitAudio.PlayOneShot(carHit, 1f);
        }
    }

    /// <summary>
    /// Releases motor torque but leaves brakes and steering as they are, and stops the AudioSource
    /// that GetComponent returns.
    /// </summary>
    public void LeaveCar()
    {
        for (int i = 0; i < 4; i++)
        {
            wheelColliders[i].GetComponent<WheelCollider>().motorTorque = 0;
        }
        GetComponent<AudioSource>().Stop();
    }

    IEnumerator StartLoopDelay()
    {
        isStartDelay = true;
        yield return new WaitForSeconds(1f);
        isStartDelay = false;
    }

    /// <summary>
    /// Straightens the front wheels and rotates their meshes by +wheelsAngle.
    /// </summary>
    public void WheelsUpdate()
    {
        wheelColliders[0].GetComponent<WheelCollider>().steerAngle = 0;
        wheelColliders[1].GetComponent<WheelCollider>().steerAngle = 0;
        wheelMeshes[0].transform.Rotate(0f, wheelsAngle, 0f);
        wheelMeshes[1].transform.Rotate(0f, wheelsAngle, 0f);
    }

    /// <summary>
    /// Returns +1 when targetDir lies to the right of fwd around world up and -1 when it lies to
    /// the left. Mathf.Sign gives +1 for zero, so straight ahead or behind counts as right.
    /// </summary>
    float AngleDir(Vector3 fwd, Vector3 targetDir)
    {
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, Vector3.up);
        return Mathf.Sign(dir);
    }
}
