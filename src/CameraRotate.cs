/*
 * Orbits this transform around m_Target in LateUpdate, so it runs after targets have moved. Yaw
 * and pitch change only while the left mouse button is held and m_IsCanMove is set, and the camera
 * either snaps to the computed pose or eases toward it.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour
{
    public GameObject m_Target;

    public float mY = 30f;
    public float moveSpeed = 2f;
    public float distance = 1.2f;

    public float mX;
    public float mHeight;
    public bool isNeedDamping = true;

    public float damping = 10;
    public bool m_IsCanMove;
   
    void LateUpdate()
    {
        if (m_Target == null)
        {
            return;
        }
        if (Input.GetMouseButton(0) && m_IsCanMove)
        {
            this.mX += (Input.GetAxis("Mouse X") * this.moveSpeed);
            this.mY += (-Input.GetAxis("Mouse Y") * this.moveSpeed);
        }

        Quaternion rotation = Quaternion.Euler(mY, mX, 0);
        // The camera sits distance back along the rotated view and is lifted by mHeight; with mY
        // 30, mX 0 and distance 1.2 the offset from the target is about (0, 0.6, -1.04).
        Vector3 position = rotation * new Vector3(0, 0, -this.distance) + m_Target.transform.position + new Vector3(0, mHeight, 0);


        if (isNeedDamping)
        {
            // The lerp factor is deltaTime × damping, e.g. at 60 fps with damping 10 about 0.17 of
            // the remaining gap closes each frame; Lerp clamps factors above 1, which snaps.
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, Time.deltaTime * damping);
            this.transform.position = Vector3.Lerp(this.transform.position, position, Time.deltaTime * damping);
        }
        else
        {
            this.transform.rotation = rotation;
            this.transform.position = position;
        }
    }  

    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}
