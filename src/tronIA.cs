/*
 * Steers an AI car by moving the targetWayPoint transform to a goal point each frame. checkArrond
 * casts a fan of sphere casts around the car; when any cast hits, it aims at an averaged point
 * away from the obstacles and sets findingTime. Once findingTime has run out, findNearestIten aims
 * at the closest item under itemsContainer instead. targetWayPoint's rotation serves as scratch
 * space for the cast directions, and its position is set only at the end of Update.
 */
using UnityEngine;

public class tronIA : MonoBehaviour {

    public Transform targetWayPoint;
    public Transform itemsContainer;

    /// <summary>
    /// The goal persists between frames and stays put when neither avoidance nor item search
    /// changes it.
    /// </summary>
    private Vector3 targetPos = Vector3.zero;

    float findingTime = 0.0f;
    Vector3 avoidCenter = Vector3.zero;

	void Start ()
    {
		
	}

    void Update()
    {

        // Avoidance runs first, so a hit this frame sets findingTime before the countdown, and
        // item search waits until findingTime is zero or below.
        checkArrond();

        if (findingTime > 0.0f)
        {
            // Each hit sets only 0.01 s, so with deltaTime above 0.01 s a single frame's countdown
            // ends the avoidance hold.
            findingTime -= Time.deltaTime;
        }
        else
        {
            findNearestIten();
        }

        targetWayPoint.position = targetPos;

    }

    void checkArrond()
    {

        float repulseDist = 10.0f;
        float checkDist = 26.0f;

        avoidCenter = Vector3.zero;

        // Inverted mask: the casts hit every layer except 2, 10 and 11.
        LayerMask mask = ((1 << 2) | (1 << 10) | (1 << 11));
        mask = ~mask;

        RaycastHit hit;

        // 7 Vectors
        int avoidTargetCount = 7;

        // checkDist for SphereCast
        checkDist = 36.0f;

        // 1
        targetWayPoint.eulerAngles = new Vector3(0.0f, transform.eulerAngles.y, 0.0f);
        // Probe directions are yaw offsets from the car heading: -30, 0 and 30 degrees, then, only
        // when needed, 90, 150, 210 and 270, covering the sides and rear.
        targetWayPoint.Rotate(0.0f, -30.0f, 0.0f);
        // Sphere of radius 0.2, cast from 0.6 units above the car origin and reaching 36 units.
        if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
        {
            // Strength grows as the hit gets closer: a hit at 9 units gives (36 - 9) / 36 = 0.75,
            // which pushes the point 7.5 units out along the surface normal.
            float myStrength = (checkDist - hit.distance) / checkDist;
            avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
            findingTime = 0.01f;
        }
        else
        {
            // A clear direction adds the point 36 units out along it, pulling the average toward
            // open space.
            avoidCenter += transform.position + targetWayPoint.forward * checkDist;
        }


        // 2
        targetWayPoint.Rotate(0.0f, 30.0f, 0.0f);
        if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
        {
            float myStrength = (checkDist - hit.distance) / checkDist;
            avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
            findingTime = 0.01f;
        }
        else
        {
            avoidCenter += transform.position + targetWayPoint.forward * checkDist;
        }

        // 3
        targetWayPoint.Rotate(0.0f, 30.0f, 0.0f);
        if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
        {
            float myStrength = (checkDist - hit.distance) / checkDist;
            avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
            findingTime = 0.01f;
        }
        else
        {
            avoidCenter += transform.position + targetWayPoint.forward * checkDist;
        }

        // 4
        if (findingTime > 0.0f)
        {
            // This block runs only when findingTime is positive, set by a hit above or left over
            // from an earlier frame. It never lowers findingTime, so whenever the division below
            // runs, the sum holds all seven points.
            targetWayPoint.Rotate(0.0f, 60.0f, 0.0f);
            if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
            {
                float myStrength = (checkDist - hit.distance) / checkDist;
                avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
                findingTime = 0.01f;
            }
            else
            {
                avoidCenter += transform.position + targetWayPoint.forward * checkDist;
            }

            // 5
            targetWayPoint.Rotate(0.0f, 60.0f, 0.0f);
            if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
            {
                float myStrength = (checkDist - hit.distance) / checkDist;
                avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
                findingTime = 0.01f;
            }
            else
            {
                avoidCenter += transform.position + targetWayPoint.forward * checkDist;
            }

            // 6
            targetWayPoint.Rotate(0.0f, 60.0f, 0.0f);
            if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
            {
                float myStrength = (checkDist - hit.distance) / checkDist;
                avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
                findingTime = 0.01f;
            }
            else
            {
                avoidCenter += transform.position + targetWayPoint.forward * checkDist;
            }

            // 7
            targetWayPoint.Rotate(0.0f, 60.0f, 0.0f);
            if (Physics.SphereCast(transform.position + Vector3.up * 0.6f, 0.2f, targetWayPoint.forward, out hit, checkDist, mask))
            {
                float myStrength = (checkDist - hit.distance) / checkDist;
                avoidCenter += hit.point + hit.normal * repulseDist * myStrength;
                findingTime = 0.01f;
            }
            else
            {
                avoidCenter += transform.position + targetWayPoint.forward * checkDist;
            }

        }

        if (findingTime > 0.0f)
        {

            // Averages the seven points and leads 2 units along the car heading; when nothing hit
            // and no hold remains, targetPos is left alone.
            avoidCenter = avoidCenter / avoidTargetCount;
            targetPos = avoidCenter + transform.forward * 2.0f;
        }

    }

    void findNearestIten()
    {

        int itemCount = itemsContainer.childCount;

        if (itemCount > 0)
        {

            int targetItemNum = -1;
            // Items 1000 or more units away are never chosen; with an empty container or no item
            // in range, targetPos keeps its previous value.
            float lastBest = 1000.0f;
            for (int i = 0; i < itemCount; i++)
            {
                float distToItem = Vector3.Distance(transform.position, itemsContainer.GetChild(i).transform.position);

                // The strict comparison keeps the lowest child index when distances are equal.
                if (distToItem < lastBest)
                {
                    lastBest = distToItem;
                    targetItemNum = i;
                }

            }

            if (targetItemNum > -1)
            {
                targetPos = itemsContainer.GetChild(targetItemNum).transform.position;
            }

        }

    }

}
