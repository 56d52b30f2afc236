// The parts that the match scenes share (VariableCourseMatch, QualifyingMatch, the tutorials): the
// wheelchairs, one builder per obstacle class with the children its script looks up, the in-game
// windows and the cameras. Each builder takes plain parameters (parent, position, rotation) and lays
// its obstacle out along its own +z: the wheelchair comes in from local -z and leaves towards +z.
// Colliders are boxes (the stand-in's physics); the wheelchairs' colliders are on WheelchairLayer,
// the only layer that the trigger lines look at.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const int WheelchairLayer = 8;

	// A new object under PARENT at a local position and rotation.
	public static GameObject Placed(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		GameObject go = Obj(name, parent, position);
		go.transform.localRotation = rotation;
		return go;
	}

	#region Wheelchairs

	// A wheelchair of type T (Wheelchair electric, ManualWheelchair hand, ManualFeetWheelchair foot) without
	// its controller: kinematic Rigidbody (the ramps switch it), the body collider tagged Player, four wheels
	// tagged Wheel with colliders (rear drive wheels, front casters), pivots, centre of mass, camera look and
	// its sound sources. Its origin is the middle of the rear axle; the front casters are 0.45 ahead.
	public static T WheelchairBody<T>(string name, GameObject parent, Vector3 position, Quaternion rotation) where T : Wheelchair
	{
		GameObject root = Placed(name, parent, position, rotation);
		root.tag = "Player";
		root.layer = WheelchairLayer;
		T chair = Add<T>(root);
		Rigidbody body = root.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		GameObject shape = Obj("Body", root, new Vector3(0f, 0.5f, 0.2f));
		shape.tag = "Player";
		shape.layer = WheelchairLayer;
		Collider c = Add<Collider>(shape);
		c.size = new Vector3(0.7f, 1f, 0.8f);

		Wheel[] wheels = new Wheel[4];
		chair.FrontLeftWheel = ChairWheel(chair, "FrontLeftWheel", new Vector3(-0.25f, 0.1f, 0.45f), Turn.Left, true, out wheels[0]);
		chair.FrontRightWheel = ChairWheel(chair, "FrontRightWheel", new Vector3(0.25f, 0.1f, 0.45f), Turn.Right, true, out wheels[1]);
		chair.RearLeftWheel = ChairWheel(chair, "RearLeftWheel", new Vector3(-0.3f, 0.3f, 0f), Turn.Left, false, out wheels[2]);
		chair.RearRightWheel = ChairWheel(chair, "RearRightWheel", new Vector3(0.3f, 0.3f, 0f), Turn.Right, false, out wheels[3]);
		chair.wheels = wheels;
		chair.CenterOfMass = Obj("CenterOfMass", root, new Vector3(0f, 0.4f, 0.25f)).transform;
		chair.CameraLook = Obj("CameraLook", root, new Vector3(0f, 1f, 0.2f)).transform;
		chair.RotationRearPivot = Obj("RearPivot", root, Vector3.zero).transform;
		chair.RotationFrontPivot = Obj("FrontPivot", root, new Vector3(0f, 0f, 0.45f)).transform;
		chair.WheelsSource = Add<AudioSource>(Obj("WheelsSound", root));
		if (typeof(T) == typeof(Wheelchair)) chair.EngineAudioSource = Add<AudioSource>(Obj("EngineSound", root));
		chair.MaxTurnRate = 90f;
		chair.AccelerationTime = 0.25f;
		return chair;
	}

	static Transform ChairWheel(Wheelchair chair, string name, Vector3 position, Turn side, bool caster, out Wheel wheel)
	{
		GameObject go = Obj(name, chair.gameObject, position);
		go.tag = "Wheel";
		go.layer = WheelchairLayer;
		Collider c = Add<Collider>(go);
		c.size = new Vector3(0.08f, caster ? 0.2f : 0.6f, caster ? 0.2f : 0.6f);
		GameObject guide = caster ? Obj("Fork", go) : go;
		wheel = new Wheel
		{
			WheelChair = chair, WheelGraphic = Obj("Graphic", guide).transform, Radius = caster ? 0.1f : 0.3f,
			WheelSide = side, IsDriveWheel = !caster, IsSteerWheel = caster, LooseWheelGuide = caster ? guide.transform : null
		};
		return go.transform;
	}

	// A player's wheelchair: the body above with a WheelchairController for that player.
	public static WheelchairController PlayerWheelchair<T>(string name, GameObject parent, Vector3 position, Quaternion rotation, int playerIndex = 1) where T : Wheelchair
	{
		T chair = WheelchairBody<T>(name, parent, position, rotation);
		WheelchairController controller = Add<WheelchairController>(chair.gameObject);
		controller.PlayerIndex = playerIndex;
		return controller;
	}

	// The six wheelchairs in the order of SinglePlayerMatchControl.setUpPlayerReference
	// (Sex * 3 + chair type + drive type): man electric, hand, foot, then woman electric, hand, foot.
	public static WheelchairController[] PlayerWheelchairs(GameObject parent, Vector3 position, Quaternion rotation, int playerIndex = 1)
	{
		List<WheelchairController> chairs = new List<WheelchairController>();
		foreach (string sex in new[] { "Man", "Woman" })
		{
			chairs.Add(PlayerWheelchair<Wheelchair>(sex + "Electric", parent, position, rotation, playerIndex));
			chairs.Add(PlayerWheelchair<ManualWheelchair>(sex + "Hand", parent, position, rotation, playerIndex));
			chairs.Add(PlayerWheelchair<ManualFeetWheelchair>(sex + "Foot", parent, position, rotation, playerIndex));
		}
		return chairs.ToArray();
	}

	#endregion

	#region Obstacle pieces

	// The obstacle's root: its script, and the trigger zone (the Collider its script requires) in which the
	// obstacle counts as entered; leaving the zone before it is done is a wrong execution.
	static T ObstacleRoot<T>(string name, GameObject parent, Vector3 position, Quaternion rotation, Vector3 zoneCenter, Vector3 zoneSize) where T : BaseObstacleObject
	{
		T obstacle = Add<T>(Placed(name, parent, position, rotation));
		Collider zone = obstacle.GetComponent<Collider>();
		zone.isTrigger = true;
		zone.center = zoneCenter;
		zone.size = zoneSize;
		obstacle.StartObstacleWaypoint = Waypoint(obstacle.gameObject, "StartWaypoint", new Vector3(0f, 0f, zoneCenter.z - zoneSize.z / 2f + 0.5f));
		obstacle.FinishObstacleWaypoint = Waypoint(obstacle.gameObject, "FinishWaypoint", new Vector3(0f, 0f, zoneCenter.z + zoneSize.z / 2f - 0.5f));
		return obstacle;
	}

	// A line from A to B (local to PARENT), 0.2 above the ground, that notices the wheelchairs crossing it.
	public static TriggerLine Line(GameObject parent, string name, Vector3 a, Vector3 b)
	{
		GameObject go = Obj(name, parent);
		TriggerLine line = Add<TriggerLine>(go);
		line.Point1 = Obj("Point1", go, new Vector3(a.x, 0.2f, a.z));
		line.Point2 = Obj("Point2", go, new Vector3(b.x, 0.2f, b.z));
		line.layerToCheckHit = 1 << WheelchairLayer;
		return line;
	}

	// A vertical plane through POINT whose positive side is towards NORMAL; WIDTH is its extent along the ground.
	public static SlalomPlane Plane(GameObject parent, string name, Vector3 point, Vector3 normal, float width)
	{
		GameObject go = Placed(name, parent, point, Quaternion.LookRotation(normal));
		SlalomPlane plane = Add<SlalomPlane>(go);
		plane.Width = width;
		plane.Height = 3f;
		return plane;
	}

	// A plane that gives the obstacle's 3-second penalty when a wheel that was on its negative side crosses
	// it within its width, while the obstacle enables it.
	public static ObstacleDelimiterPlane Delimiter(BaseObstacleObject obstacle, string name, Vector3 point, Vector3 normal, float width)
	{
		ObstacleDelimiterPlane delimiter = Add<ObstacleDelimiterPlane>(Plane(obstacle.gameObject, name, point, normal, width).gameObject);
		delimiter.BelongingObstacle = obstacle;
		delimiter.NotifyingPart = PlanePart.Positive;
		return delimiter;
	}

	// A boundary (DelimiterSlalomPlane) of a part of a ramp.
	static DelimiterSlalomPlane Boundary(GameObject parent, string name, Vector3 point, Vector3 normal, float width)
	{
		return Add<DelimiterSlalomPlane>(Plane(parent, name, point, normal, width).gameObject);
	}

	// A cylinder of OBSTACLE: a trigger round it (touching it while it stands in place costs 3 s, touching it
	// out of place or knocking it over 5 s), the body that falls and the ghost shown while it is out of place.
	public static CylinderBehaviour Cylinder(BaseObstacleObject obstacle, string name, Vector3 position)
	{
		GameObject go = Obj(name, obstacle.gameObject, position);
		Collider area = Add<Collider>(go);
		area.isTrigger = true;
		area.center = new Vector3(0f, 0.5f, 0f);
		area.size = new Vector3(0.3f, 1f, 0.3f);
		Add<AudioSource>(go);
		CylinderBehaviour cylinder = Add<CylinderBehaviour>(go);
		cylinder.ParentObstacle = obstacle;
		cylinder.cylinderRigidBody = Placed("Body", go, new Vector3(0f, 0.5f, 0f), Quaternion.Euler(-90f, 0f, 0f));
		Add<Rigidbody>(cylinder.cylinderRigidBody).useGravity = false;
		Add<Collider>(cylinder.cylinderRigidBody).size = new Vector3(0.3f, 0.3f, 1f);
		cylinder.cylinderAlpha = Obj("Ghost", go);
		Add<MeshRenderer>(cylinder.cylinderAlpha).enabled = false;
		return cylinder;
	}

	// A box that costs 3 s each time a wheel of the player's wheelchair enters it, while the obstacle enables it.
	public static ObstaclePenalizationBox PenalizationBox(BaseObstacleObject obstacle, string name, Vector3 center, Vector3 size)
	{
		GameObject go = Obj(name, obstacle.gameObject, center);
		Collider box = Add<Collider>(go);
		box.isTrigger = true;
		box.size = size;
		ObstaclePenalizationBox penalization = Add<ObstaclePenalizationBox>(go);
		penalization.BelongingObstacle = obstacle;
		return penalization;
	}

	// The area between an obstacle's cylinders that its script checks the wheels against.
	static Collider Area(GameObject parent, Vector3 center, Vector3 size)
	{
		Collider area = Add<Collider>(Obj("CylindersArea", parent, center));
		area.isTrigger = true;
		area.size = size;
		return area;
	}

	public static Waypoint Waypoint(GameObject parent, string name, Vector3 position, float radius = 0.5f)
	{
		Waypoint waypoint = Add<Waypoint>(Obj(name, parent, position));
		Set(waypoint, "radius", radius);
		Set(waypoint, "_name", parent.name + "/" + name);
		return waypoint;
	}

	// A fence (a stadium wall, FenceBehaviour) through POINT, keeping TARGETS on the side its normal points to.
	public static FenceBehaviour Fence(GameObject parent, string name, Vector3 point, Vector3 normal, float width, GameObject[] targets)
	{
		FenceBehaviour fence = Add<FenceBehaviour>(Plane(parent, name, point, normal, width).gameObject);
		fence.Targets = targets;
		return fence;
	}

	// A path of guide lines through POINTS (local to PARENT), hidden until a script shows it.
	public static StaticGuideLinesPath GuidePath(GameObject parent, string name, params Vector3[] points)
	{
		GameObject go = Obj(name, parent);
		StaticGuideLinesPath path = Add<StaticGuideLinesPath>(go);
		List<StaticGuideLine> lines = new List<StaticGuideLine>();
		for (int i = 0; i + 1 < points.Length; i++)
		{
			GameObject l = Obj("Line" + (i + 1), go, (points[i] + points[i + 1]) / 2f);
			StaticGuideLine line = Add<StaticGuideLine>(l);
			Set(line, "markedMaterial", new Material((Shader)null) { name = "Marked" });
			Set(line, "unmarkedMaterial", new Material((Shader)null) { name = "Unmarked" });
			l.GetComponent<Renderer>().enabled = false;
			lines.Add(line);
		}
		Set(path, "path", lines);
		return path;
	}

	#endregion

	#region Obstacles

	// Start line: two cylinders 1.8 apart on the line z = 0; the wheels must cross it front first and
	// between the cylinders; the wheelchair waits 1.5 behind it (StartPoint). A mistake is a false
	// start, the second one disqualifies.
	public static StartLineObstacle StartLine(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		StartLineObstacle start = ObstacleRoot<StartLineObstacle>(name, parent, position, rotation, new Vector3(0f, 0.5f, -0.25f), new Vector3(6f, 2f, 5.5f));
		StartFinishParts(start);
		return start;
	}

	// Finish line: as the start line; crossing it completes the course, a mistake disqualifies.
	public static FinishLineObstacle FinishLine(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		FinishLineObstacle finish = ObstacleRoot<FinishLineObstacle>(name, parent, position, rotation, new Vector3(0f, 0.5f, -0.25f), new Vector3(6f, 2f, 5.5f));
		StartFinishParts(finish);
		return finish;
	}

	static void StartFinishParts(StartFinishLineObstacle line)
	{
		GameObject go = line.gameObject;
		line.EnterLine = Line(go, "EnterLine", new Vector3(-2f, 0f, -0.3f), new Vector3(2f, 0f, -0.3f));
		line.LinePlane = Plane(go, "LinePlane", Vector3.zero, Vector3.forward, 1.8f);
		line.CylindersArea = Area(go, new Vector3(0f, 0.5f, 0f), new Vector3(1.8f, 2f, 1.5f));
		Cylinder(line, "CylinderLeft", new Vector3(-0.9f, 0f, 0f));
		Cylinder(line, "CylinderRight", new Vector3(0.9f, 0f, 0f));
	}

	// 180 and 360 squares: a 2 x 2 square of four cylinders centred on the obstacle. The wheelchair enters
	// it forward across z = -1 (front wheels first), turns once inside (180 or 360 degrees) and leaves
	// across z = +1: backwards, rear wheels first, after the 180; forward after the 360. Entering from a
	// side or the exit, leaving all four wheels out, skipping or doubling the turn disqualify (reason shown
	// until the wheelchair backs out behind z = -2.5 to retry); a wheel crossing a side or the exit during
	// the turn costs 3 s (delimiter planes).
	public static Square180Obstacle Square180(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		return Square<Square180Obstacle>(name, parent, position, rotation);
	}

	public static Square360Obstacle Square360(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		Square360Obstacle square = Square<Square360Obstacle>(name, parent, position, rotation);
		square.Guides = GuidePath(square.gameObject, "Guides", new Vector3(0f, 0f, -0.7f), new Vector3(0.7f, 0f, 0f), new Vector3(0f, 0f, 0.7f), new Vector3(-0.7f, 0f, 0f), new Vector3(0f, 0f, -0.7f));
		return square;
	}

	static T Square<T>(string name, GameObject parent, Vector3 position, Quaternion rotation) where T : SquareBaseObstacle
	{
		T square = ObstacleRoot<T>(name, parent, position, rotation, new Vector3(0f, 0.5f, 0.25f), new Vector3(7f, 2f, 7.5f));
		GameObject go = square.gameObject;
		square.EnterLine = Line(go, "EnterLine", new Vector3(-0.95f, 0f, -1.1f), new Vector3(0.95f, 0f, -1.1f));
		square.ExitLine = Line(go, "ExitLine", new Vector3(-0.95f, 0f, 1.1f), new Vector3(0.95f, 0f, 1.1f));
		square.leftLine = Line(go, "LeftLine", new Vector3(-1.1f, 0f, -0.95f), new Vector3(-1.1f, 0f, 0.95f));
		square.rightLine = Line(go, "RightLine", new Vector3(1.1f, 0f, -0.95f), new Vector3(1.1f, 0f, 0.95f));
		square.enterDelimiterPlane = Delimiter(square, "EnterPlane", new Vector3(0f, 0f, -1f), Vector3.back, 2f);
		square.exitDelimiterPlane = Delimiter(square, "ExitPlane", new Vector3(0f, 0f, 1f), Vector3.forward, 2f);
		square.leftDelimiterPlane = Delimiter(square, "LeftPlane", new Vector3(-1f, 0f, 0f), Vector3.left, 2f);
		square.rightDelimiterPlane = Delimiter(square, "RightPlane", new Vector3(1f, 0f, 0f), Vector3.right, 2f);
		square.enterPlane = square.enterDelimiterPlane.GetComponent<SlalomPlane>();
		square.exitPlane = square.exitDelimiterPlane.GetComponent<SlalomPlane>();
		square.leftPlane = square.leftDelimiterPlane.GetComponent<SlalomPlane>();
		square.rightPlane = square.rightDelimiterPlane.GetComponent<SlalomPlane>();
		square.retryPlane = Plane(go, "RetryPlane", new Vector3(0f, 0f, -2.5f), Vector3.back, 7f);
		square.SquareCenterWaypoint = Waypoint(go, "CenterWaypoint", Vector3.zero);
		Cylinder(square, "CylinderNearLeft", new Vector3(-1f, 0f, -1f));
		Cylinder(square, "CylinderNearRight", new Vector3(1f, 0f, -1f));
		Cylinder(square, "CylinderFarLeft", new Vector3(-1f, 0f, 1f));
		Cylinder(square, "CylinderFarRight", new Vector3(1f, 0f, 1f));
		return square;
	}

	// Circled cylinder: one cylinder 1.2 to the right of the centre line. The wheelchair crosses the line
	// that runs from it to the left (z = 0), goes once round it in one sense (340 degrees) and leaves;
	// changing the sense, backing round it or leaving the zone before the round disqualify.
	public static CircledCylinderAtan CircledCylinder(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		CircledCylinderAtan circled = ObstacleRoot<CircledCylinderAtan>(name, parent, position, rotation, new Vector3(0.6f, 0.5f, 0f), new Vector3(7f, 2f, 8f));
		GameObject go = circled.gameObject;
		circled.CylinderPosition = Cylinder(circled, "Cylinder", new Vector3(1.2f, 0f, 0f)).transform;
		circled.EnterLine = Line(go, "EnterLine", new Vector3(1f, 0f, 0f), new Vector3(-1.6f, 0f, 0f));
		circled.retryPlane = Plane(go, "RetryPlane", new Vector3(0f, 0f, -3f), Vector3.back, 7f);
		circled.ClockwiseWaypoint = Waypoint(go, "ClockwiseWaypoint", new Vector3(1.2f, 0f, 1.2f));
		circled.AnticlockwiseWaypoint = Waypoint(go, "AnticlockwiseWaypoint", new Vector3(1.2f, 0f, -1.2f));
		return circled;
	}

	// Reverse gate: two cylinders 1.6 apart on z = 0, to be passed backwards: rear wheels first, at least
	// one wheel between the cylinders. The wheelchair turns round before the entry line (z = -1.2).
	public static ReverseGateObstacle ReverseGate(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		ReverseGateObstacle gate = ObstacleRoot<ReverseGateObstacle>(name, parent, position, rotation, new Vector3(0f, 0.5f, 0f), new Vector3(6f, 2f, 8f));
		GameObject go = gate.gameObject;
		gate.EnterLine = Line(go, "EnterLine", new Vector3(-1.5f, 0f, -1.2f), new Vector3(1.5f, 0f, -1.2f));
		gate.LinePlane = Plane(go, "LinePlane", Vector3.zero, Vector3.forward, 1.6f);
		gate.CylindersArea = Area(go, new Vector3(0f, 0.5f, 0f), new Vector3(1.6f, 2f, 1f));
		gate.retryPlane = Plane(go, "RetryPlane", new Vector3(0f, 0f, -3f), Vector3.back, 6f);
		gate.GatePassedWaypoint = Waypoint(go, "GatePassedWaypoint", new Vector3(0f, 0f, 1f));
		Cylinder(gate, "CylinderLeft", new Vector3(-0.8f, 0f, 0f));
		Cylinder(gate, "CylinderRight", new Vector3(0.8f, 0f, 0f));
		return gate;
	}

	// Zig-zag: the centre line x = 0 with a first line on it before the middle cylinder (z -3..-1) and a
	// second one after it (z 1..3). The wheelchair comes in on one side, crosses to the other across the
	// first line and back across the second.
	public static ZigZagObstacle ZigZag(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		ZigZagObstacle zigzag = ObstacleRoot<ZigZagObstacle>(name, parent, position, rotation, new Vector3(0f, 0.5f, 0f), new Vector3(6f, 2f, 8f));
		GameObject go = zigzag.gameObject;
		zigzag.EnterLine = Line(go, "EnterLine", new Vector3(-2f, 0f, -3.3f), new Vector3(2f, 0f, -3.3f));
		zigzag.LinePlane = Plane(go, "LinePlane", Vector3.zero, Vector3.left, 8f);
		zigzag.firstLine = Line(go, "FirstLine", new Vector3(0f, 0f, -3f), new Vector3(0f, 0f, -1f));
		zigzag.secondLine = Line(go, "SecondLine", new Vector3(0f, 0f, 1f), new Vector3(0f, 0f, 3f));
		zigzag.retryPlane = Plane(go, "RetryPlane", new Vector3(0f, 0f, -3.5f), Vector3.back, 6f);
		zigzag.LeftStartPoint = Waypoint(go, "LeftStartPoint", new Vector3(-0.8f, 0f, -3f));
		zigzag.RightStartPoint = Waypoint(go, "RightStartPoint", new Vector3(0.8f, 0f, -3f));
		Cylinder(zigzag, "CylinderMiddle", Vector3.zero);
		Cylinder(zigzag, "CylinderRight", new Vector3(1.6f, 0f, -2f));
		Cylinder(zigzag, "CylinderLeft", new Vector3(-1.6f, 0f, 2f));
		return zigzag;
	}

	// Ramp (platform): a 1.4-wide platform from z = -3 to 3, up (to -1), flat (to 1) and down. Its sides are
	// the boundaries of each part; the wheelchair's centre of mass past one of them is a fall, which
	// disqualifies. The wheelchair is under physics while in its zone.
	public static RampObstacle Ramp(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		RampObstacle ramp = ObstacleRoot<RampObstacle>(name, parent, position, rotation, new Vector3(0f, 0.5f, 0f), new Vector3(4f, 2f, 9f));
		GameObject go = ramp.gameObject;
		Add<AudioSource>(go);
		ramp.EnterLine = Line(go, "EnterLine", new Vector3(-1.2f, 0f, -3.3f), new Vector3(1.2f, 0f, -3.3f));
		ramp.ExitLine = Line(go, "ExitLine", new Vector3(-1.2f, 0f, 3.6f), new Vector3(1.2f, 0f, 3.6f));
		ramp.AscendingPartStart = Plane(go, "AscendingStart", new Vector3(0f, 0f, -3f), Vector3.back, 1.4f);
		ramp.AscendingPartFinish = Plane(go, "AscendingFinish", new Vector3(0f, 0f, -1f), Vector3.forward, 1.4f);
		ramp.CentralPartFinish = Plane(go, "CentralFinish", new Vector3(0f, 0f, 1f), Vector3.forward, 1.4f);
		ramp.DescendingPartFinish = Plane(go, "DescendingFinish", new Vector3(0f, 0f, 3f), Vector3.forward, 1.4f);
		ramp.AscendingPartPlanes = RampSides(go, "Ascending", -2f);
		ramp.CentralPartPlanes = RampSides(go, "Central", 0f);
		ramp.DescendingPartPlanes = RampSides(go, "Descending", 2f);
		return ramp;
	}

	static List<DelimiterSlalomPlane> RampSides(GameObject parent, string part, float z)
	{
		return new List<DelimiterSlalomPlane>
		{
			Boundary(parent, part + "Left", new Vector3(-0.7f, 0f, z), Vector3.left, 2f),
			Boundary(parent, part + "Right", new Vector3(0.7f, 0f, z), Vector3.right, 2f),
		};
	}

	// The D2 ramp: the wheelchair goes up across z = -2.5, along the straight part to z = 0 and the turning
	// part to z = 2.5; a wheel dropping off either side costs 3 s (penalization boxes).
	public static RampObstacleD2 RampD2(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		RampObstacleD2 ramp = ObstacleRoot<RampObstacleD2>(name, parent, position, rotation, new Vector3(0f, 0.5f, 0f), new Vector3(4f, 2f, 9f));
		GameObject go = ramp.gameObject;
		ramp.EnterRampPlane = Boundary(go, "EnterRampPlane", new Vector3(0f, 0f, -2.5f), Vector3.back, 1.4f);
		ramp.IntermediatePlane = Boundary(go, "IntermediatePlane", Vector3.zero, Vector3.forward, 1.4f);
		ramp.ExitRampPlane = Boundary(go, "ExitRampPlane", new Vector3(0f, 0f, 2.5f), Vector3.forward, 1.4f);
		PenalizationBox(ramp, "DropLeft", new Vector3(-1.3f, 0.3f, 0f), new Vector3(1f, 1f, 5f));
		PenalizationBox(ramp, "DropRight", new Vector3(1.3f, 0.3f, 0f), new Vector3(1f, 1f, 5f));
		return ramp;
	}

	// Eight figure: two cylinders on the line x = 1.06, at z = -2 and z = 0.12, 2.12 apart (twice the
	// turning circle of a wheelchair at 6 km/h and full lock). The wheelchair comes in left of that line
	// and draws an eight round them: round the near one anticlockwise (across the line below it: first
	// line; above it: second line), round the far one clockwise (above it: third line; below it: second
	// line), round the near one again (first line), then up its right and back to the left across the
	// line beyond the third line's end. A line crossed out of that order disqualifies.
	public static EightFigureObstacle EightFigure(string name, GameObject parent, Vector3 position, Quaternion rotation)
	{
		EightFigureObstacle eight = ObstacleRoot<EightFigureObstacle>(name, parent, position, rotation, new Vector3(1.06f, 0.5f, 0f), new Vector3(6f, 2f, 13f));
		GameObject go = eight.gameObject;
		eight.EnterLine = Line(go, "EnterLine", new Vector3(-1.5f, 0f, -5.5f), new Vector3(0.6f, 0f, -5.5f));
		eight.LinePlane = Plane(go, "LinePlane", new Vector3(1.06f, 0f, 0f), Vector3.left, 13f);
		eight.firstLine = Line(go, "FirstLine", new Vector3(1.06f, 0f, -3.9f), new Vector3(1.06f, 0f, -2.6f));
		eight.secondLine = Line(go, "SecondLine", new Vector3(1.06f, 0f, -1.5f), new Vector3(1.06f, 0f, -0.4f));
		eight.thirdLine = Line(go, "ThirdLine", new Vector3(1.06f, 0f, 0.7f), new Vector3(1.06f, 0f, 1.8f));
		eight.retryPlane = Plane(go, "RetryPlane", new Vector3(0f, 0f, -6f), Vector3.back, 6f);
		Cylinder(eight, "CylinderNear", new Vector3(1.06f, 0f, -2f));
		Cylinder(eight, "CylinderFar", new Vector3(1.06f, 0f, 0.12f));
		return eight;
	}

	#endregion

	#region Windows and cameras

	// The pause window (MatchControl.PauseWindow): resume, restart, back to the main menu.
	public static PauseWindowScript PauseWindow(GameObject parent)
	{
		BitWindow w = Window(parent, "PauseWindow");
		Child<BitButton>(w.gameObject, "btResume", "PLAY");
		Child<BitButton>(w.gameObject, "btRestart", "REPLAY");
		Child<BitButton>(w.gameObject, "btExit", "EXIT");
		return Add<PauseWindowScript>(w.gameObject);
	}

	// The disqualified window: the reason, replay (restarts by itself after 7 s unless the mouse moves), exit.
	public static DisqualifyWindowScript DisqualifyWindow(GameObject parent, string name = "DisqualifyWindow")
	{
		BitWindow w = Window(parent, name);
		Child<BitLabel>(w.gameObject, "lbTitle", "DISQUALIFIED_UPPER");
		Child<BitLabel>(w.gameObject, "lbText");
		Child<BitButton>(w.gameObject, "btRestart");
		Child<BitButton>(w.gameObject, "btExit", "EXIT");
		return Add<DisqualifyWindowScript>(w.gameObject);
	}

	// The finish window with the high scores, best first (ROWS names and times).
	public static FinishWindowScriptWithScores FinishWindow(GameObject parent, int rows, string name = "FinishWindow")
	{
		BitWindow w = Window(parent, name);
		Child<BitLabel>(w.gameObject, "lbTitle", "FINISH");
		Child<BitLabel>(w.gameObject, "lbText");
		Child<BitButton>(w.gameObject, "btRestart");
		Child<BitButton>(w.gameObject, "btExit", "EXIT");
		FinishWindowScriptWithScores finish = Add<FinishWindowScriptWithScores>(w.gameObject);
		finish.lbNames = new BitLabel[rows];
		finish.lbScores = new BitLabel[rows];
		for (int i = 0; i < rows; i++)
		{
			finish.lbNames[i] = Child<BitLabel>(w.gameObject, "lbName" + (i + 1));
			finish.lbScores[i] = Child<BitLabel>(w.gameObject, "lbScore" + (i + 1));
		}
		return finish;
	}

	// The in-game information window (InfoGUIScript): course, obstacle and penalty times, the info text
	// ("throttle when ready", countdown, false start), the disqualification notice, penalty flags, and the
	// pictures for obstacle cleared / disqualified. It opens DISQUALIFY and FINISH when they are due.
	public static InfoGUIScript InfoWindow(GameObject parent, DisqualifyWindowScript disqualify, FinishWindowScript finish, string name = "InfoWindow")
	{
		GameObject w = Window(parent, name, true).gameObject;
		GameObject g = Obj("Obstacle notification group", w);
		Picture(g, "Disqualified img", "Disqualified");
		Picture(g, "Obstacle cleared img", "ObstacleCleared");
		Picture(g, "Obstacle started img", "ObstacleStarted");
		Child<BitLabel>(Obj("Group Time", w), "Course Time", "START");
		g = Obj("Penalization Group Time", w);
		Child<BitLabel>(g, "Penalization Time", "START");
		Child<BitLabel>(g, "Penalization Time Plus", "START");
		Child<BitLabel>(Obj("Obstacle Group Time", w), "Obstacle Time", "START");
		g = Obj("Info text group", w);
		Child<BitLabel>(g, "Info text lbl", "START");
		Picture(g, "Backgrownd info text img", "InfoBackground");
		Child<BitLabel>(g, "Disqualification text lbl", "DISQUALIFIED_UPPER");
		g = Child<BitGroup>(w, "Bottom Info text group").gameObject;
		Child<BitLabel>(g, "Bottom Info text lbl", "DISQUALIFIED_REASON_NOTICE");
		Child<BitLabel>(g, "Bottom Subinfo text lbl", "DISQUALIFIED_UPPER");
		g = Child<BitGroup>(w, "Flags group").gameObject;
		Picture(g, "Red Flag img", "RedFlag");
		Picture(g, "White Flag img", "WhiteFlag");
		InfoGUIScript info = Add<InfoGUIScript>(w);
		info.DisqualifyWindow = disqualify;
		info.FinishWindow = finish;
		return info;
	}

	static BitPicture Picture(GameObject parent, string name, string image)
	{
		BitPicture picture = Child<BitPicture>(parent, name);
		picture.Image = new Texture { name = image };
		return picture;
	}

	// The one-button interface of a player: an arrow that turns, stopping at each right angle, whose
	// direction the player takes when pressing the button again.
	public static OneButtonAnalogicUI OneButtonWindow(GameObject parent, int playerIndex = 1, string name = "OneButtonWindow")
	{
		BitWindow w = Window(parent, name);
		Picture(w.gameObject, "direction arrow", "SquareAngleArrow");
		OneButtonAnalogicUI ui = Add<OneButtonAnalogicUI>(w.gameObject);
		ui.PlayerIndex = playerIndex;
		ui.NormalArrow = new Texture { name = "Arrow" };
		ui.SquareAngleArrow = new Texture { name = "SquareAngleArrow" };
		return ui;
	}

	// A camera that follows a wheelchair (its Target and Controller are set by the match control), with the
	// brightness and contrast of the player it shows (PLAYERCAMERAINDEX, from 1).
	public static FollowCamera FollowCamera(GameObject parent, string name, Vector3 position, int playerCameraIndex = 1)
	{
		GameObject go = Obj(name, parent, position);
		Add<Camera>(go);
		BrightnessContrastEffect effect = Add<BrightnessContrastEffect>(go);
		effect.MyShader = new Shader { name = "BrightnessContrast" };
		effect.PlayerCameraIndex = playerCameraIndex;
		FollowCamera camera = Add<FollowCamera>(go);
		camera.Distance = 3f;
		camera.Height = 2f;
		return camera;
	}

	// The camera intro: TARGET flies from FROM to TO in SECONDS (a single Bezier patch).
	public static TrajectoryPathAnimation CameraIntro(GameObject parent, GameObject target, Vector3 from, Vector3 to, float seconds)
	{
		GameObject go = Obj("CameraIntro", parent);
		GameObject patch = Obj("Patch", go);
		SimpleBezierCurveScript curve = Add<SimpleBezierCurveScript>(patch);
		curve.InitialPoint = Obj("From", patch, from);
		curve.FinalPoint = Obj("To", patch, to);
		Set(curve, "totalTime", seconds);
		curve.ResetControlPoints();
		TrajectoryPathAnimation intro = Add<TrajectoryPathAnimation>(go);
		intro.Target = target;
		intro.Patches = new[] { patch };
		return intro;
	}

	#endregion
}
