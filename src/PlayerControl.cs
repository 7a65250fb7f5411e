/*
 * Moves the player vehicle from axis input in one of two modes, driving and flying, chosen by the
 * motionMode string. Update runs the current mode first and then checks the keys: F starts flight
 * and Q ends it, so a switch affects motion from the next frame. Speed and turning are scaled by
 * zuckerSpeedFactor and krautSpeedFactor. inverseFactor, which other components set, flips
 * steering while driving.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerControl : MonoBehaviour {

  public float standardSpeed = 14f;
  public float speed;
  public float rotationSpeed = 150f;
  public float inverseFactor = 1f;
  private AudioSource audioSource;
  private NavMeshAgent agent;
  private Transform hull;
  public float standardSideRotFactor = 20f;
  public float zRotFactor;
  private float xRotFactor = 20f;
  private Vector3 startPosition;
  private string motionMode = "drive";
  private float effectiveSpeed;
  public  float zuckerSpeedFactor = 1f;
  private float effectiveRotationSpeed;
  public  float krautSpeedFactor = 1f;
  private float rotDirection;

  private WaitForSeconds delay;

  /// <summary>
  /// This runs in OnEnable rather than Start, so each re-enable resets speed and the tilt factor.
  /// </summary>
  void OnEnable () {
    audioSource = GetComponent<AudioSource>();
    agent = GetComponent<NavMeshAgent>();
    hull = transform.Find("Hull");
    speed = standardSpeed;
    zRotFactor = standardSideRotFactor;
    delay = new WaitForSeconds(0.5f);

  }

  private void StartFlight() {
    // 1 << area index turns the named navmesh area into a mask bit.
    int flight = 1 << NavMesh.GetAreaFromName("Flight");
    // The agent is switched off while its mask and offset change, then switched on again
    // afterwards.
    agent.enabled = false;
    agent.areaMask = flight;
    // The offset starts at -8, and Flight eases it toward 0. EndFlight uses +8 instead.
    agent.baseOffset = -8f;
    agent.enabled = true;
    zRotFactor = 100;
    motionMode = "flight";
    audioSource.Pause();
  }

  private void EndFlight() {
    int walkable = 1 << NavMesh.GetAreaFromName("Walkable");
    agent.enabled = false;
    agent.areaMask = walkable;
    agent.baseOffset = 8f;
    agent.enabled = true;
    zRotFactor = standardSideRotFactor;
    motionMode = "drive";
    audioSource.UnPause();
  }

  private void Flight() {
    Vector3 rotation = new Vector3 (0.0f, transform.rotation.eulerAngles.y, Input.GetAxis("Horizontal")*-30);
    hull.rotation = Quaternion.Euler(rotation);
    agent.baseOffset = Mathf.Lerp(agent.baseOffset, 0f, 1f * Time.deltaTime);
    // Smoothed toward a per-frame step, closing 20% of the gap each frame. At speed 14, both
    // factors 1 and 60 fps, the target is about 0.23 units.
    effectiveSpeed = Mathf.Lerp(effectiveSpeed, speed * zuckerSpeedFactor * krautSpeedFactor * Time.deltaTime, 0.2f);
    effectiveRotationSpeed = Mathf.Lerp(effectiveRotationSpeed, rotationSpeed * zuckerSpeedFactor * krautSpeedFactor * Time.deltaTime, 0.2f);
    transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * effectiveRotationSpeed, Space.World);
    transform.Translate (Vector3.forward * effectiveSpeed * Input.GetAxis("Vertical"));  // for in game

  }

  private void Drive() {

    agent.baseOffset = Mathf.Lerp(agent.baseOffset, 0f, 1f * Time.deltaTime);
    // While reversing, the steering sign flips, so the vehicle turns as a car does when backing
    // up.
    rotDirection = Input.GetAxis("Vertical") >= 0 ? 1 : -1;
    effectiveSpeed = Mathf.Lerp(effectiveSpeed, speed * zuckerSpeedFactor * krautSpeedFactor * Time.deltaTime, 0.2f);
    effectiveRotationSpeed = Mathf.Lerp(effectiveRotationSpeed, rotationSpeed * zuckerSpeedFactor * krautSpeedFactor * Time.deltaTime, 0.2f);
    // Tilt grows with both steering and throttle. The euler z lies in 0..360, so it is taken back
    // to a signed angle before the lerp.
    float newZRot = Mathf.Lerp(Mathf.DeltaAngle(0f, transform.rotation.eulerAngles.z), Input.GetAxis("Horizontal") * Input.GetAxis("Vertical") * rotDirection * inverseFactor * zRotFactor, 0.2f);
    var newRotation = new Vector3 (
      transform.rotation.eulerAngles.x,
      transform.rotation.eulerAngles.y,
      newZRot
    );
    // Raises the vehicle with its tilt: a tilt of 20 degrees lifts it 0.13 units in that frame.
    transform.position += new Vector3(0, Mathf.Abs(newZRot)/150, 0);
    transform.rotation = Quaternion.Euler(newRotation);
    transform.Rotate(Vector3.up * effectiveRotationSpeed * Input.GetAxis("Horizontal") * rotDirection * inverseFactor);// for in game
    transform.Translate (Vector3.forward * effectiveSpeed * Input.GetAxis("Vertical"));  // for in game
    // Full throttle at standard speed with both factors 1 gives a pitch of 1. Reversing, or an
    // inverseFactor of -1, makes the pitch negative.
    audioSource.pitch = Input.GetAxis("Vertical") * speed * zuckerSpeedFactor * krautSpeedFactor * inverseFactor / standardSpeed; // for in game

  }
  // Update is called once per frame
  void Update()
  {
    if (motionMode == "drive") {
      Drive();
    }
    else if (motionMode == "flight") {
      Flight();
    }
    if (Input.GetKeyDown("f")) {
      StartFlight();
    }
    if (Input.GetKeyDown("q")) {
      EndFlight();
    }
  }
}
