/*
 * Serializable directed link between two waypoints with a type, an enabled flag and a cost floored
 * at their straight-line distance.
 */
using UnityEngine;
using System;

[Serializable]
public class Connection
{
	#region Variables
	[SerializeField]
	bool enabled;
	[SerializeField]
	Waypoint wfrom;
	[SerializeField]
	Waypoint to;
	[SerializeField]
    ConnectionType connectionType;
    [SerializeField]
    float cost;
	#endregion

	#region Constructors
	public Connection ()
	{
	}

    public Connection(Waypoint start, Waypoint end, ConnectionType connType, bool enabled, float cost)
	{
		wfrom = start;
		to = end;
        connectionType = connType;
		this.enabled = enabled;
		Cost = cost;
	}
	#endregion

	#region Properties
    public ConnectionType ConnectionType
    {
        get { return connectionType; }
    }

	public bool Enabled {
		get { return enabled;}
		set { enabled = value; }
	}

	public Waypoint From {
		get { return wfrom; }
		set { wfrom = value; }
	}

	public Waypoint To {
		get { return to; }
		set { to = value; }
	}

	public float Cost
    {
        get {
			if (wfrom && to) {
				// A stored cost below the current distance is raised and written back, e.g. ends 5
				// apart with a stored 3 give 5. With either endpoint missing the result is -1.
				if (cost >= (to.transform.position - wfrom.transform.position).magnitude) {
					return cost;
				} else {
					cost = (to.transform.position - wfrom.transform.position).magnitude;
					return cost;
				}
			}

            return -1.0f;
        }
		// Values below the distance are ignored, so the constructor's cost only sticks if it is at
		// least that long; otherwise the getter supplies the distance.
		set { if(value >= (to.transform.position - wfrom.transform.position).magnitude) cost = value; }
    }
	#endregion

	public override string ToString()
	{
		return string.Format("Connection: {0}-{1}",From.name,To.name);
	}
}
