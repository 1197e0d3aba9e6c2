/*
 * Camera flyby that visits the hole, then the scene's FlybyPointScript objects in order of their
 * number, and finally the current ball. StartTour gathers the nodes and puts the camera on the
 * first one. Update has to be called from outside because the class is not a component; it eases
 * position, rotation and tilt between each pair of nodes over 1.75 s and reports the end to
 * GameScript. The Hermite methods instead evaluate a smooth curve through the same nodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlybyTour
{
	public class SplineNode { 
		public float Time;
		public Vector3 Pos;
		public float Rot;
		public float Tilt;
		public float Dist;
		public float EaseIn;
		public float EaseOut;
		public SplineNode(Vector3 p, float r, float tilt, float dist, float t, float easeIn, float easeOut)
		{
			Pos = p; Rot = r; Dist = dist; Time = t;
			EaseIn = easeIn; EaseOut = easeOut; Tilt = tilt;
		}	    
	}

    public bool started = false;
    public float elapsedTime = 0;
	
	private int currentIndex = -1;
	private float lerpTimer = 0.0f;
	
    public float totalTime = 5.0f;
	
    public List<FlybyPointScript> path;
    private List<SplineNode> nodes = new List<SplineNode>();
    public float distanceToFinalPos = 25;
    public float tiltAtFinalPos = 25;
    public Vector3 focusOffset = new Vector3(0, 0.8f, 0);
	
	private void AddNode(Vector3 pos)
	{
		float tilt = GameScript.Instance.CameraLogic.tilt;
		float rot = GameScript.Instance.CameraLogic.InitialRotation;
		AddNode(pos, rot, tilt);
	}
	
	private void AddNode(Vector3 pos, float rot)
	{	
		float tilt = GameScript.Instance.CameraLogic.tilt;
		AddNode(pos, rot, tilt);
	}
	
    private void AddNode(Vector3 pos, float rotate, float tilt)
    {
        // Rotation is unwrapped to within 180 degrees of the previous node so interpolation takes
        // the short way: a previous 170 and a new -170 give 190.
        if (nodes.Count > 0)
        {
            bool correct = true;
            while (correct)
            {
                float diff = rotate - nodes[nodes.Count - 1].Rot;
                if (diff > 180)
                    rotate = rotate - 360;
                else if (diff < -180)
                    rotate = rotate + 360;
                else
                    correct = false;
            }
        }

        float distance = GameScript.Instance.CameraLogic.distance;
        // Time is the node count before adding, minus one, so nodes are timed -1, 0, 1, and so on,
        // one unit apart.
        SplineNode node = new SplineNode(pos, rotate, tilt, distance, nodes.Count - 1, 0 , 0);
        nodes.Add(node);
    }
	
    public void CollectionSceneInformation()
    {
        nodes.Clear();
        // Assumes that there is a GameObject in the scene with the tag "Hole".
        GameObject hole = GameObject.FindGameObjectWithTag("Hole");
        // The hole goes in twice, so the first 1.75 s segment holds the camera on the hole, and
        // the Hermite methods have a point before the first visited one.
        AddNode(hole.transform.position);
        AddNode(hole.transform.position);

        List<Object> points = new List<Object>(Object.FindSceneObjectsOfType(typeof(FlybyPointScript)));
        List<FlybyPointScript> pointsWidthType = points.ConvertAll<FlybyPointScript>(x => (FlybyPointScript)x);
        // Sorted ascending by number; ties can come out in any order because List.Sort is not
        // stable.
        pointsWidthType.Sort((FlybyPointScript a, FlybyPointScript b) => a.number < b.number ? -1 : a.number > b.number ? 1 : 0);

        foreach (FlybyPointScript point in pointsWidthType)
        {
            Vector3 focus;
            float dist;
            float rot;
            float tilt;
            GameScript.Instance.CameraLogic.ConvertTransformToOrbitalValues(point.transform, out focus, out dist, out rot, out tilt);
            AddNode(point.transform.position, rot, tilt);
        }

        GameObject ball = GameScript.Instance.CurrentBall.gameObject;
        Vector3 ballPos = ball.transform.position;
        
        AddNode(ballPos);
    }

    public void Update()
    {
        if (started)
        {
            // Ease3 reshapes each segment's timing. Every segment lasts 1.75 s, so a tour over
            // five nodes takes 7 s.
            float timeParam = lerpTimer / 1.75f;
            timeParam = MathUtils.Ease3(timeParam);

            Vector3 pos = Vector3.Lerp(nodes[currentIndex].Pos, nodes[currentIndex + 1].Pos, timeParam);
            float rotate = Mathf.Lerp(nodes[currentIndex].Rot, nodes[currentIndex + 1].Rot, timeParam);
            float tilt = Mathf.Lerp(nodes[currentIndex].Tilt , nodes[currentIndex + 1].Tilt, timeParam);
			GameScript.Instance.CameraLogic.ResetCurrentState(pos, rotate, tilt);

            lerpTimer += Time.deltaTime;
            if (lerpTimer > 1.75f)
            {
                currentIndex++;
                // Ends after the last pair; with n nodes there are n - 1 segments.
                if (currentIndex >= nodes.Count - 1)
                {
                    started = false;
                    GameScript.Instance.FlybyTourEnded();
                }
                else
                    lerpTimer = 0.0f;
            }
        }
    }

    public void StartTour()
    {
        CollectionSceneInformation();
        currentIndex = 0;
        elapsedTime = 0;
        lerpTimer = 0.0f;
        GameScript.Instance.CameraLogic.ResetCurrentState(nodes[currentIndex].Pos, nodes[currentIndex].Rot);
        started = true;
    }

    public void CancelTour()
    {
        started = false;
    }

    internal SplineNode GetHermiteInternal(int idxFirstPoint, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        SplineNode p0 = nodes[idxFirstPoint - 1];
        SplineNode p1 = nodes[idxFirstPoint];
        SplineNode p2 = nodes[idxFirstPoint + 1];
        SplineNode p3 = nodes[idxFirstPoint + 2];

        float tension = 0.5f; // 0.5f equivalent to catmull-rom

        // Cubic Hermite basis: at t 0.5, the weights are a 0.5, b 0.5, c 0.125 and d -0.125.
        float a = 2f * t3 - 3f * t2 + 1.0f;
        float b = -2f * t3 + 3f * t2;
        float c = t3 - 2.0f * t2 + t;
        float d = t3 - t2;

        // The tangents at p1 and p2 come from their neighbours, so idxFirstPoint must be at least
        // 1 and at most Count - 3.
        Vector3 v = a * p1.Pos + b * p2.Pos + c * (tension * (p2.Pos - p0.Pos)) + d * (tension * (p3.Pos - p1.Pos));
        float rot = a * p1.Rot + b * p2.Rot + c * (tension * (p2.Rot - p0.Rot)) + d * (tension * (p3.Rot - p1.Rot));
        float tilt = a * p1.Tilt + b * p2.Tilt + c * (tension * (p2.Tilt - p0.Tilt)) + d * (tension * (p3.Tilt - p1.Tilt));
        float dist = a * p1.Dist + b * p2.Dist + c * (tension * (p2.Dist - p0.Dist)) + d * (tension * (p3.Dist - p1.Dist));
        return new SplineNode(Vector3.zero, 0, 0, 0, 0, 0, 0 ){Pos = v,Tilt = tilt,Rot = rot, Dist = dist};
    }

    public SplineNode GetHermiteAtTime(float timeParam)
    {
        timeParam = MathUtils.Ease3(timeParam);
        // Maps the eased 0..1 input onto the time range from the second node to the
        // second-to-last, leaving the end nodes only as tangent neighbours.
        timeParam = timeParam * (nodes[nodes.Count - 2].Time - nodes[1].Time) + nodes[1].Time;

        if (timeParam >= nodes[nodes.Count - 2].Time)
        {
            return nodes[nodes.Count - 2];
        }

        // Finds the first node timed after timeParam; the segment starts at the node before it.
        int i = 1;
        for (; i < nodes.Count - 2; i++)
        {
            if (nodes[i].Time > timeParam)
            {
                break;
            }
        }

        int idxFirstPoint = i - 1;

        float localTime = (timeParam - nodes[idxFirstPoint].Time) /
                          (nodes[idxFirstPoint + 1].Time - nodes[idxFirstPoint].Time);

        // All nodes built by AddNode have zero EaseIn and EaseOut.
        localTime = MathUtils.Ease(localTime, nodes[idxFirstPoint].EaseOut, 1 - nodes[idxFirstPoint + 1].EaseIn);
        return GetHermiteInternal(idxFirstPoint, localTime);
    }

}
