/*
 * Manages one instantiated guide line mesh with a type, a marked or unmarked material pair, and a
 * remembered alpha. The nested factory instantiates the prefab for the requested type, gives it
 * that type's two materials, applies the marked state and hides the line. Every property goes
 * through the instantiated game object and its MeshRenderer. A GuideLine built with a constructor
 * and no factory has no object, so those properties throw. Dispose destroys the object once.
 */
using UnityEngine;
using System;


public enum LineType
{
	Straight,
	TurnLeft,
	TurnRight
}

[System.Serializable]
public class GuideLine: IDisposable
{
	[System.Serializable]
	public class GuideLinesFactory
	{
		public GameObject StraightLinePrefab;
		public GameObject TurnLeftLinePrefab;
		public GameObject TurnRightLinePrefab;

		public Material StraightLineUnmarkedMaterial;
		public Material StraightLineMarkedMaterial;

		public Material TurnLeftLineUnmarkedMaterial;
		public Material TurnLeftLineMarkedMaterial;

		public Material TurnRightLineUnmarkedMaterial;
		public Material TurnRightLineMarkedMaterial;

		/// <summary>
		/// Only the three LineType values are handled. Any other value leaves myGameObject null,
		/// and setting Marked then throws a NullReferenceException.
		/// </summary>
		public GuideLine CreateGuideLine(LineType type, bool marked)
		{
			GuideLine line = new GuideLine(type);
			switch(type)
			{
				case LineType.Straight:
					line.myGameObject = GameObject.Instantiate(StraightLinePrefab) as GameObject;
					line.unmarkedMaterial = StraightLineUnmarkedMaterial;
					line.markedMaterial = StraightLineMarkedMaterial;
				break;

				case LineType.TurnLeft:
					line.myGameObject = GameObject.Instantiate(TurnLeftLinePrefab) as GameObject;
					line.unmarkedMaterial = TurnLeftLineUnmarkedMaterial;
					line.markedMaterial = TurnLeftLineMarkedMaterial;
				break;

				case LineType.TurnRight:
					line.myGameObject = GameObject.Instantiate(TurnRightLinePrefab) as GameObject;
					line.unmarkedMaterial = TurnRightLineUnmarkedMaterial;
					line.markedMaterial = TurnRightLineMarkedMaterial;
				break;
			}
			// Setting Marked applies the matching material. Every factory line starts hidden until
			// its visibility is set.
			line.Marked = marked;
			line.Visible = false;
			return line;
		}

		public GuideLine CreateGuideLine(LineType type, bool marked, bool visible)
		{
			GuideLine line = CreateGuideLine(type, marked);
			line.Visible = visible;
			
			return line;
		}

		/// <summary>
		/// Parents the line first and then applies the requested visibility over the hidden
		/// default.
		/// </summary>
		public GuideLine CreateGuideLine(LineType type, bool marked, bool visible, Transform parent)
		{
			GuideLine line = CreateGuideLine(type, marked, parent);
			line.Visible = visible;
			
			return line;
		}

		public GuideLine CreateGuideLine(LineType type, bool marked, Transform parent)
		{
			GuideLine line = CreateGuideLine(type, marked);
			// Assigning transform.parent keeps the line's world position and changes only its
			// hierarchy.
			line.myGameObject.transform.parent = parent;
			line.Visible = false;
			return line;
		}
	}
	
	private LineType lineType;
	private bool marked;
	private GameObject myGameObject = null;
	private Material markedMaterial;
	private Material unmarkedMaterial;
	/// <summary>
	/// Kept so that swapping materials in updateMark carries the current transparency over to the
	/// new material.
	/// </summary>
	private float currentAlpha = 1.0f;
	
	private bool disposed = false;
	
	public GuideLine()
	{}
	
	public GuideLine(LineType type)
	{
		this.lineType = type;
	}
	
	public Vector3 Position
	{
		get 
		{
			return myGameObject.transform.position;
		}
		
		set
		{
			myGameObject.transform.position = value;
		}
	}

	public Quaternion Rotation
	{
		get
		{
			return myGameObject.transform.rotation;
		}

		set
		{
			myGameObject.transform.rotation = value;
		}
	}
	
	public LineType LineType
	{
		get
		{
			return lineType;
		}
	}
	
	public bool Marked 
	{
		get
		{
			return this.marked;
		}
		set
		{
			this.marked = value;
			updateMark();
		}
	}
	
	public bool Visible
	{
		get
		{
			// Looks up the MeshRenderer on every access, so the prefabs must have one on their
			// root object.
			return myGameObject.GetComponent<MeshRenderer>().enabled;
		}
		
		set
		{
			myGameObject.GetComponent<MeshRenderer>().enabled = value;
		}
	}

	public float Width
	{
		get
		{
			// Width and Length come from the local scale, not the mesh bounds. The path builder
			// spaces lines using Length.
			return myGameObject.transform.localScale.x;
		}
	}

	public float Length
	{
		get
		{
			return myGameObject.transform.localScale.z;
		}
	}

	public float Alpha
	{
		get
		{
			// Reading renderer.material makes Unity give this renderer its own material copy.
			return myGameObject.GetComponent<MeshRenderer>().material.color.a;
		}
	}
	
	public void SetMaterialAlpha(float alpha)
	{
		// Clamped to the range 0 to 1; for example, 1.4 is stored as 1.
		alpha = Mathf.Clamp(alpha, 0.0f, 1.0f);
		currentAlpha = alpha;
		Color tempColor = myGameObject.GetComponent<MeshRenderer>().material.color;
		tempColor.a = currentAlpha;
		myGameObject.GetComponent<MeshRenderer>().material.color = tempColor;
	}
	
	protected void updateMark()
	{
		if(marked)
		{
			// The new material's colour then gets currentAlpha written back, so marking a faded
			// line keeps it faded.
			myGameObject.GetComponent<MeshRenderer>().material = markedMaterial;
		}else{
			myGameObject.GetComponent<MeshRenderer>().material = unmarkedMaterial;
		}
		
		Color tempColor = myGameObject.GetComponent<MeshRenderer>().material.color;
		tempColor.a = currentAlpha;
		
		myGameObject.GetComponent<MeshRenderer>().material.color = tempColor;
	}
	
	/// <summary>
	/// Any call marks the object disposed, so a later Dispose(true) does not destroy it again. With
	/// disposing false, nothing is destroyed.
	/// </summary>
	protected void Dispose(bool disposing)
	{
		if(!this.disposed)
		{
			if(disposing)
			{
				GameObject.Destroy(myGameObject);
			}
		}
		
		this.disposed = true;
	}
	
	public void Dispose()
	{
		this.Dispose(true);
	}
}
