/*
 * Public actions, callable from events or other scripts, that switch this GameObject on or off,
 * optionally together with its parent or children.
 */
using UnityEngine;

public class EnableObject : MonoBehaviour {
    public void activate()
    {
        gameObject.SetActive(true);
    }

    public void deactivate()
    {
        gameObject.SetActive(false);
    }

    public void deactivateWithParent()
    {
        gameObject.SetActive(false);
		transform.parent.gameObject.SetActive(false);
    }

    public void deactivateWithChildren()
    {
        // Only direct children are switched off, each by its own active flag.
        foreach (Transform child in transform)
            child.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }
}
