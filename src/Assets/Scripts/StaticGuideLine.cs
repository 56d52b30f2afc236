/*
 * One guide-line renderer that can be highlighted and faded. Marking swaps between two materials
 * and reapplies the stored alpha, so a highlight change keeps the fade level. Hiding the line also
 * clears its highlight.
 */
using UnityEngine;

[RequireComponent (typeof(MeshRenderer))]
public class StaticGuideLine : MonoBehaviour 
{
    [SerializeField]
	private bool marked;
    [SerializeField]
	private Material markedMaterial;
    [SerializeField]
	private Material unmarkedMaterial;

	/// <summary>
	/// Kept separately because swapping materials would otherwise replace the fade level with the
	/// new material's alpha.
	/// </summary>
	private float currentAlpha = 1.0f;

	public bool Marked
	{
		set 
		{
			marked = value;
			// The material is refreshed on every assignment, even when the value is the same.
			updateMark();
		}
		get {return marked;}
	}

	protected void updateMark()
	{
		if(marked)
            renderer.material = markedMaterial;
		else
            renderer.material = unmarkedMaterial;
		Color c = renderer.material.color;
		c.a = currentAlpha;
        renderer.material.color = c;
	}

	public bool Visible
	{
		get 
		{
			return renderer.enabled;
		}

		set
		{
            renderer.enabled = value;
			if( !value )
			{
				// Goes through the Marked property, so the unmarked material is applied with the
				// current alpha.
				Marked = false;
			}
		}
	}
	
	public float Alpha
	{
		get
		{
			// Reads the live material, which after SetMaterialAlpha holds the clamped alpha.
			return renderer.material.color.a;
		}
	}
	
	public void SetMaterialAlpha(float alpha)
	{
		// Clamping makes fades land exactly on 0 or 1, which the path's equality test depends on.
		// Example: 0.98 plus 0.05 becomes 1.
		alpha = Mathf.Clamp(alpha, 0, 1.0f);
		currentAlpha = alpha;
		Color c = renderer.material.color;
		c.a = currentAlpha;
		renderer.material.color = c;
	}
}
