/*
 * Places one scene segment. The first segment goes to a fixed start pose. Each later segment takes
 * the position and rotation of the previous segment's endTrans, so segments chain end to end.
 */
using UnityEngine;

public class ScenePrefab : MonoBehaviour
{
    public Transform endTrans;
    Transform trans;
    Transform Trans
    {
        get
        {
            if (trans == null)
                trans = transform;
            return trans;
        }
    }

    public void Init(ScenePrefab prevPrefab)
    {
        if (prevPrefab == null)
        {
            Trans.position = new Vector3(0, -63f, 80f);
            Trans.rotation = Quaternion.Euler(0, 134f, 0);
        }
        else
        {
            Trans.position = prevPrefab.endTrans.position;
            trans.rotation = prevPrefab.endTrans.rotation;
        }

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

}
