/*
 * Aims a laying pony's eyes at the UI object held by the game controller. While GC.uiObjectHandler
 * is set and GC.uiObjectInstance exists, each eye sprite's PositionConstraint is retargeted to a
 * reference point, and each reference centre is rotated about z by the angle toward the object.
 * Otherwise the constraints go back to the centres. The back and front eye pairs share the same
 * references and are each handled only when both sprites of the pair are assigned.
 */
using UnityEngine;

public class ponyEyesController : MonoBehaviour
{

    public bool layingPony = false;

    public SpriteRenderer leftEyeBack;

    public SpriteRenderer leftEyeFront;

    public SpriteRenderer rightEyeBack;

    public SpriteRenderer rightEyeFront;

    public Transform referenceCenterL;

    public Transform referencePointL;

    public Transform referenceCenterR;

    public Transform referencePointR;

    gameController GC;

    // Start is called before the first frame update
    void Start()
    {
        GC = FindObjectOfType<gameController>();
    }

    /// <summary>
    /// Builds a point straight above zeroPoint at the same distance as targetPoint, and measures
    /// the angle between it and the target with Mathf2.AngleInDeg. The result is that angle scaled
    /// by -2.
    /// </summary>
    private float getAngle(Vector2 zeroPoint, Vector2 targetPoint)
    {
        float Angle;
        Vector2 Point;
        Angle = Vector2.Distance(new Vector2(zeroPoint.x, zeroPoint.y), new Vector2(targetPoint.x, targetPoint.y));
        Point = new Vector2(zeroPoint.x, zeroPoint.y + Angle);
        Angle = Mathf2.AngleInDeg(Point, targetPoint);
        Angle *= -2;

        return Angle;
    }

    /// <summary>
    /// Overwrites source 0 with full weight each time it is called, so switching between point and
    /// centre targets needs no cleanup.
    /// </summary>
    void setConstraintSource(UnityEngine.Animations.PositionConstraint constraint, Transform reference)
    {
        UnityEngine.Animations.ConstraintSource tSource;
        tSource = new UnityEngine.Animations.ConstraintSource();
        tSource.sourceTransform = reference;
        tSource.weight = 1;
        constraint.SetSource(0, tSource);
    }

    // Update is called once per frame
    void Update()
    {
        if (layingPony)
        {
            if (GC.uiObjectHandler && GC.uiObjectInstance != null)
            {
                if (leftEyeBack != null && rightEyeBack != null)
                {
                    float mouseAngleL = getAngle(leftEyeBack.transform.position, GC.uiObjectInstance.transform.position);
                    // The right eye's angle is mirrored as 360 minus the computed value.
                    float mouseAngleR = 360.0f - getAngle(rightEyeBack.transform.position, GC.uiObjectInstance.transform.position);

                    setConstraintSource(leftEyeBack.GetComponent<UnityEngine.Animations.PositionConstraint>(), referencePointL);
                    setConstraintSource(rightEyeBack.GetComponent<UnityEngine.Animations.PositionConstraint>(), referencePointR);

                    referenceCenterL.rotation = Quaternion.Euler(new Vector3(0, 0, mouseAngleL));
                    referenceCenterR.rotation = Quaternion.Euler(new Vector3(0, 0, mouseAngleR));
                }

                if (leftEyeFront != null && rightEyeFront != null)
                {
                    float mouseAngleL = getAngle(leftEyeFront.transform.position, GC.uiObjectInstance.transform.position);
                    float mouseAngleR = 360.0f - getAngle(rightEyeFront.transform.position, GC.uiObjectInstance.transform.position);

                    setConstraintSource(leftEyeFront.GetComponent<UnityEngine.Animations.PositionConstraint>(), referencePointL);
                    setConstraintSource(rightEyeFront.GetComponent<UnityEngine.Animations.PositionConstraint>(), referencePointR);

                    // The front pass writes the same two centre rotations as the back pass, so
                    // when both pairs are assigned the front eyes' angles are the ones that
                    // remain.
                    referenceCenterL.rotation = Quaternion.Euler(new Vector3(0, 0, mouseAngleL));
                    referenceCenterR.rotation = Quaternion.Euler(new Vector3(0, 0, mouseAngleR));
                }
            }
            else
            {
                if (leftEyeBack != null && rightEyeBack != null)
                {
                    // With no UI object to look at, the eyes follow the centres instead of the
                    // offset reference points.
                    setConstraintSource(leftEyeBack.GetComponent<UnityEngine.Animations.PositionConstraint>(), referenceCenterL);
                    setConstraintSource(rightEyeBack.GetComponent<UnityEngine.Animations.PositionConstraint>(), referenceCenterR);
                }

                if (leftEyeFront != null && rightEyeFront != null)
                {
                    setConstraintSource(leftEyeFront.GetComponent<UnityEngine.Animations.PositionConstraint>(), referenceCenterL);
                    setConstraintSource(rightEyeFront.GetComponent<UnityEngine.Animations.PositionConstraint>(), referenceCenterR);
                }
            }
        }
        else if (GC.isFoodObject)
        {
            if (GC.draggableObject != null)
            {
                if (leftEyeBack != null && rightEyeBack != null)
                {
                    float mouseAngleL = getAngle(leftEyeBack.transform.position, GC.draggableObject.transform.position);
                    float mouseAngleR = getAngle(rightEyeBack.transform.position, GC.draggableObject.transform.position);
                }
            }
        }
    }
}
