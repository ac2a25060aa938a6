/*
 * Builds a parking layout from child place transforms, shows only the places listed for a chosen
 * size, and hands them out one at a time in a fixed order. Awake gathers the places and detaches
 * this object from the parent that it then uses as the circle to scale, so Awake must run before
 * InitParking. InitParking picks a size from a fill amount, turns on the listed places and resizes
 * the circle and margin. The Get, Switch, Rollback and Last methods all read or move one shared
 * cursor into that order.
 */
using UnityEngine;

public class Parking : MonoBehaviour
{
    public enum ParkingType
    {
        _2, _6, _10, _14, _16, _20, _24, _28, _32MAX
    }


    /// <summary>
    /// Indexed by ParkingType, so its nine entries must line up with the nine enum values.
    /// </summary>
    private int[] parkingSize = new int[] { 2, 6, 10, 14, 16, 20, 24, 28, 32 };

    public int myParkingSize = -1;
    /// <summary>
    /// One entry per ParkingType, each a ';'-separated list of indexes into placesTrans, for
    /// example "3;0;5".
    /// </summary>
    public string[] parkingTypeOrder;
    public float[] parkingTypeScale;

    private Transform[] placesTrans;
    private Transform parkingCircleToScale;
    public Transform parkingMarginToScale;

    public Transform[] currentParkingPlacesTrans;

    private bool initialized = false;

    private int[] currentParkingOrder;
    private int currentParkingOrderIndex;

    private void Awake()
    {
        if (!initialized)
        {
            InitObject();
        }
        // Places come from the first two children of each of the first two children, flattened in
        // order a, b, c, d; their indexes are what parkingTypeOrder refers to.
        Transform a = transform.GetChild(0).GetChild(0);
        Transform b = transform.GetChild(0).GetChild(1);
        Transform c = transform.GetChild(1).GetChild(0);
        Transform d = transform.GetChild(1).GetChild(1);
        placesTrans = new Transform[a.childCount + b.childCount + c.childCount + d.childCount];
        int index = 0;
        for (int i = 0; i < a.childCount; ++i)
        {
            placesTrans[index++] = a.GetChild(i);
        }
        for (int i = 0; i < b.childCount; ++i)
        {
            placesTrans[index++] = b.GetChild(i);
        }
        for (int i = 0; i < c.childCount; ++i)
        {
            placesTrans[index++] = c.GetChild(i);
        }
        for (int i = 0; i < d.childCount; ++i)
        {
            placesTrans[index++] = d.GetChild(i);
        }

        parkingCircleToScale = transform.parent;
        // Moving up to the grandparent means scaling the old parent as the circle does not also
        // scale this object and its places.
        transform.parent = parkingCircleToScale.parent;
    }

    private void InitObject()
    {
        initialized = true;
    }


    public void InitParking(float fillAmount)
    {
        // Rounds the fill onto the nine types: 0 gives _2, 0.5 gives 4 and so _16, 1 gives _32MAX.
        InitParking((ParkingType)Mathf.RoundToInt(fillAmount * 8));
    }

    private void InitParking(ParkingType parkingType)
    {
        if (!initialized)
        {
            InitObject();
        }
        myParkingSize = parkingSize[(int)parkingType];

        string[] split = parkingTypeOrder[(int)parkingType].Split(new char[] { ';' });
        currentParkingOrder = new int[split.Length];
        currentParkingPlacesTrans = new Transform[split.Length];

        // Hides every place first so only the ones in the new order end up active.
        for (int i = 0; i < placesTrans.Length; ++i)
        {
            placesTrans[i].gameObject.SetActive(false);
        }
        
        for (int i = 0; i < currentParkingOrder.Length; ++i)
        {
            currentParkingOrder[i] = int.Parse(split[i]);
            placesTrans[currentParkingOrder[i]].gameObject.SetActive(true);
            currentParkingPlacesTrans[i] = placesTrans[currentParkingOrder[i]];
        }

        currentParkingOrderIndex = 0;

        parkingCircleToScale.localScale = new Vector3(parkingTypeScale[(int)parkingType], 1f, parkingTypeScale[(int)parkingType]);
        // These two sizes get a fixed margin; all others use 90% of the circle scale, so a scale
        // of 1 gives 0.9.
        if(parkingType == ParkingType._20 || parkingType == ParkingType._24)
        {
            parkingMarginToScale.localScale = new Vector3(0.76f, 1f, 0.76f);
        }
        else
        {
            parkingMarginToScale.localScale = new Vector3(0.9f * parkingTypeScale[(int)parkingType], 1f, 0.9f * parkingTypeScale[(int)parkingType]);
        }
       
    }


    public Transform GetTargetParkingPlaceTransAndSwitchToNext()
    {
        // Advances even when past the end, so repeated calls past the end keep raising the index.
        currentParkingOrderIndex++;

        if (currentParkingOrderIndex - 1 >= currentParkingOrder.Length)
        {
            return null;
        }

        return placesTrans[currentParkingOrder[currentParkingOrderIndex - 1]];
    }


    public Transform GetTargetParkingPlaceTrans()
    {
        if (currentParkingOrderIndex >= currentParkingOrder.Length)
        {
            return null;
        }

        return placesTrans[currentParkingOrder[currentParkingOrderIndex]];
    }

    public void SwitchToNextParkingPlace()
    {
        currentParkingOrderIndex++;
    }

    public void RollbackParkingPlace(int val)
    {
        currentParkingOrderIndex -= val;
        if(currentParkingOrderIndex < 0)
        {
            currentParkingOrderIndex = 0;
        }
    }

    public bool LastParkingPlace()
    {
        // True when the cursor is on the final entry or beyond: with three entries, index 2 gives
        // 3 >= 3.
        return currentParkingOrderIndex + 1 >= currentParkingOrder.Length;
    }

}
