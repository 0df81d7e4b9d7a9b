/*
 * Reads keyboard and button state for one of two players, chosen by index, and turns it into a
 * movement direction and single-frame action checks. Key bindings come from
 * Localize.selectedLanguage.controls by name, such as "P01Up" or "P02Shoot", so that table must be
 * loaded before any method here runs. The one exception is pause, read from a fixed input button.
 */
using UnityEngine;

public enum InputIndex
{
	One,
	Two
}

public class InputManager : MonoBehaviour 
{
	public InputIndex index;
	
	/// <summary>
	/// Gets the direction the player is moving in.
	/// </summary>
	/// <returns>The direction.</returns>
	public Vector3 getDirection()
	{
		Vector3 ret = Vector3.zero;
		
		// With exactly one player in PlayerCollection, both players' key sets steer that player,
		// whatever index is set; otherwise only the set matching index is read.
		if (PlayerCollection.Instance != null &&
            PlayerCollection.Instance.players != null &&
            PlayerCollection.Instance.players.Count == 1)
		{
            if (Input.GetKey(Localize.selectedLanguage.controls["P01Up"]))
                ret.z += 1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P01Down"]))
                ret.z += -1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P01Right"]))
                ret.x += 1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P01Left"]))
                ret.x += -1;
            // Holding P01Up and P02Up together gives z = 2 here, which normalizing reduces back to
            // 1.
            if (Input.GetKey(Localize.selectedLanguage.controls["P02Up"]))
                ret.z += 1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P02Down"]))
                ret.z += -1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P02Right"]))
                ret.x += 1;
            if (Input.GetKey(Localize.selectedLanguage.controls["P02Left"]))
                ret.x += -1;
        }
		else
		{
			switch (index)
			{
			case InputIndex.One:
				{
                    if (Input.GetKey(Localize.selectedLanguage.controls["P01Up"]))
                        ret.z += 1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P01Down"]))
                        ret.z += -1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P01Right"]))
                        ret.x += 1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P01Left"]))
                        ret.x += -1;
				}
				break;
			case InputIndex.Two:
				{
                    if (Input.GetKey(Localize.selectedLanguage.controls["P02Up"]))
                        ret.z += 1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P02Down"]))
                        ret.z += -1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P02Right"]))
                        ret.x += 1;
                    if (Input.GetKey(Localize.selectedLanguage.controls["P02Left"]))
                        ret.x += -1;
				}
				break;
			}
		}
		
		// Normalizing keeps speed equal in all directions: Up plus Right gives (1, 0, 1), returned
		// as about (0.707, 0, 0.707). Opposite keys cancel to zero, and a zero vector stays zero.
		return ret.normalized;
	}
	
	/// <summary>
	/// True only on the frame the player's shoot key is released.
	/// </summary>
	public bool isAcceptUp()
	{
		bool ret = false;
		
		switch (index)
		{
		case InputIndex.One:
            ret = Input.GetKeyUp(Localize.selectedLanguage.controls["P01Shoot"]);
			break;
		case InputIndex.Two:
            ret = Input.GetKeyUp(Localize.selectedLanguage.controls["P02Shoot"]);
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Reads the same key and frame as isShootDown.
	/// </summary>
	public bool isAcceptDown()
	{
		bool ret = false;
		
		switch (index)
		{
		case InputIndex.One:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P01Shoot"]);
			break;
		case InputIndex.Two:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P02Shoot"]);
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Player One uses the input button "P01Cancel", while player Two uses the P02Power key, the
	/// same key isPowerUpDown reads.
	/// </summary>
	public bool isCancelDown()
	{
		bool ret = false;
		
		switch (index)
		{
		case InputIndex.One:
			ret = Input.GetButtonDown("P01Cancel");
			break;
		case InputIndex.Two:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P02Power"]);
			break;
		}
		
		return ret;
	}
	
	public bool isShootDown()
	{
		bool ret = false;
		
		switch (index)
		{
		case InputIndex.One:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P01Shoot"]);
			break;
		case InputIndex.Two:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P02Shoot"]);
			break;
		}
		
		return ret;
	}
	
	public bool isPowerUpDown()
	{
		bool ret = false;
		
		switch (index)
		{
		case InputIndex.One:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P01Power"]);
			break;
		case InputIndex.Two:
            ret = Input.GetKeyDown(Localize.selectedLanguage.controls["P02Power"]);
            break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Shared by both players, since it ignores index.
	/// </summary>
	public bool isPauseDown()
	{
		return Input.GetButtonDown("Pause");
	}
}
