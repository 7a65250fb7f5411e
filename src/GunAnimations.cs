/*
 * Aims, fires and refills the player's water pistol. Update calls Aim every frame, then Shot for
 * the left button or Space and Fill for the right button, so holding both fire inputs calls Shot
 * twice in one frame. The water level lives in GameManager.instance.waterReserve, and each change
 * to it is followed by ShowGameStatus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GunAnimations : MonoBehaviour
{
    public Transform brunnenNewMex;
    public Transform brunnenArizona;
    /// <summary>
    /// Filled once in Start from the two transforms, so Fill never sees later moves of those
    /// objects.
    /// </summary>
    private List<Vector3> brunnenPositionen;

    public LayerMask mask;
    public Transform lauf;
    public Transform pistolArm;
    public Transform head;
    public ParticleSystem bulletBeam;
    private RaycastHit aimHit;
    /// <summary>
    /// Degrees. A target farther than this from the body's facing is ignored, and the current head
    /// rotation is kept instead.
    /// </summary>
    private float limitAngle = 100f;

    // Start is called before the first frame update
    void Start()
    {
        brunnenPositionen = new List<Vector3>
        {
            brunnenNewMex.position,
            brunnenArizona.position
         };
    }

    public void Aim() {
        var worldMousePosRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        var rot = head.rotation;

        if (Physics.Raycast(worldMousePosRay, out aimHit, 100f))
        {
            var target = aimHit.point;
            var lookDir = (target - lauf.position).normalized;
            var lookRotation = Quaternion.LookRotation(lookDir);
            if (Quaternion.Angle(transform.rotation, lookRotation) < limitAngle)
            {
                rot = lookRotation;
            }
        }

        // The blend is a fixed 0.3 per frame, so turning speed depends on frame rate. Arm, beam
        // and head all get the same rotation.
        var t = Quaternion.Lerp(pistolArm.rotation, rot, 0.3f);
        pistolArm.rotation = t;
        bulletBeam.transform.rotation = t;
        head.rotation = t;
    }

    public void Shot() {
        if (GameManager.instance.waterReserve > 0f) {
            bulletBeam.Play();
            GameManager.instance.waterReserve -= 0.2f;
            GameManager.instance.ShowGameStatus();
        }
    }

    public void Fill() {
        float minDistance = 1000;
        for (int i = 0; i < brunnenPositionen.Count; i++) {
            float distance = (lauf.position - brunnenPositionen[i]).magnitude;
            if (distance < minDistance) {
                minDistance = distance;
            }
        }

        if (lauf.position.y <= 7f || minDistance < 2.5f) {
          // The check comes before the add, so one frame can go slightly past 100: 99.9 + 20 ×
          // 0.02 = 100.3.
          if (GameManager.instance.waterReserve < 100f) {
            GameManager.instance.waterReserve += 20f * Time.deltaTime;
            GameManager.instance.ShowGameStatus();
          }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Aim();

        if (Input.GetMouseButton(0)) {
            Shot();
        }

        if (Input.GetKey(KeyCode.Space)) {
            Shot();
        }

        if (Input.GetMouseButton(1)) {
            Fill();
        }
    }
}
