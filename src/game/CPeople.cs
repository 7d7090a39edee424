/*
 * Moves one walker along a waypoint graph and reports when its way is blocked. A move call fills
 * road with waypoint indices, startMoving resets the walk state, and goToNextPoint picks the next
 * target by following another walker, wandering at random or walking the road. goToNextPoint then
 * turns that leg into a velocity and a time budget, which Update spends through move each frame.
 * When a leg ends, move calls goToNextPoint again, so a walk is a chain of legs until
 * NextTargetRoad runs out of entries and calls Arrived. Subclasses react through the virtual hooks
 * for arrival, road properties, direction swaps and danger.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace game {
public class CPeople: MonoBehaviour {
	private float max_update_timer = 0.02f;
	private float update_timer = 0f;
	/// <summary>
	/// Seconds left on the current leg; move counts it down and starts the next leg when it runs
	/// out.
	/// </summary>
	private float moveProgress = 0f;
	/// <summary>
	/// Velocity in units per second for the current leg; on a ladder it also serves as the facing
	/// axis set in startMoving.
	/// </summary>
	private Vector3 deltaProgress = new Vector3( 0f, 0f, 0f );
	/// <summary>
	/// Waypoint the walker last left or stands on; moveTo and moveMaxTo plan their path from it.
	/// </summary>
	private int lastRoadPoint = -1;
	private int nextRoadPoint = -1;
	/// <summary>
	/// Final waypoint of the walk; Update skips the danger check when the next point equals it.
	/// </summary>
	private int targetRoadIndex = -1;
	/// <summary>
	/// Toggled by goToNextPoint at waypoints that carry a property, so it marks the stretch between
	/// two of them.
	/// </summary>
	bool isActivRoadProperty = false;
	/// <summary>
	/// Waypoint indices to walk; an entry of -1 means walking to finish_point_offset instead of to
	/// a waypoint.
	/// </summary>
	List<int> road = new List<int>();
	private int currentRoadIndex = -1;
	/// <summary>
	/// Free end position for a -1 road entry; its z is kept at zero because goToNextPoint adds
	/// depth from y.
	/// </summary>
	protected Vector3 finish_point_offset = new Vector3();
	/// <summary>
	/// Every facing is applied on top of this rotation.
	/// </summary>
	private Quaternion startRotation;
	public float speed = 0.03f;
	public bool isMoving {
		get; private set;
	}
	public bool isForceStop {
		get; private set;
	}
	public bool isArrived {
		get; private set;
	}
	protected Vector3 home;
	protected CPeople peopleTarget;
	private bool isRandomMove = false;
	private CUniversalObject current_problem_object;
	List<Renderer> AllRenderer = new List<Renderer>();

	public int home_point {get; protected set;}

	
	protected void Start() {
		startRotation = transform.rotation;

		isMoving = false;
		isForceStop = false;
		isArrived = true;

		setHomePoint( transform.position );
		
		// Needs a child named "image"; its renderers are what setVisible toggles and isVisible
		// reads.
		GameObject image = CommonIncludes.getChildGameObject(gameObject, "image");
		AllRenderer.AddRange(image.GetComponentsInChildren<Renderer>());
		Renderer imageRenderer = image.GetComponent<Renderer>();
		if(imageRenderer) 
			AllRenderer.Add(imageRenderer);
		
		setCurrentPosition(transform.position);
	}
	
	
	public void setHomePoint(Vector3 _new_point_offset ) {
		home = _new_point_offset;
		// lastRoadPoint is snapped to the waypoint nearest home, so the first moveTo plans its
		// path from there.
		home_point = CWaypoins.Instance.getNearPoint ( home );
		lastRoadPoint = home_point;
	}
	
	// Update is called once per frame
	protected virtual void Update() {
		// A forced stop also halts the danger checks below.
		if ( isForceStop )
			return;
		// While standing, a remembered problem object whose place is no longer dangerous resumes
		// the walk through problemIsSolved.
		if (isMoving) {
			move();
			// Runs every frame while the next waypoint stays dangerous, so problemOnRoad can be
			// called many times for one obstacle.
			if ( nextRoadPoint >= 0 && nextRoadPoint != targetRoadIndex && CWaypoins.Instance.getPoint( nextRoadPoint ).isDanger() )
				problemOnRoad( CLevelController.Instance.getObjectByPlacePos(nextRoadPoint) );
		}
		else
			if ( current_problem_object && !CWaypoins.Instance.getPoint( current_problem_object.place_pos ).isDanger() )
				problemIsSolved();
	}

	//===================== Constants ============================
	private static float angle = 1f / Mathf.Tan(0.6230826f); // Значение угла в странном формате получается operation/speed

	//===================== Public methods =======================
	
	// Установка позиции C учетом угла
	public void setCurrentPosition(Vector3 _position) {
		// z is replaced by y times a fixed factor, so depth follows height.
		_position.z = _position.y * angle;
		transform.position = _position;
	}

	// Движение в течение секунды
	private void move() {
		// Переход к следующей точке
		if(moveProgress > Time.deltaTime) {
			// Example: 0.05 s left and a 0.02 s frame move by 0.02 s of velocity and leave 0.03 s.
			transform.position += deltaProgress * Time.deltaTime;
			moveProgress -= Time.deltaTime; 
		} else {
			// The last partial frame spends only the remaining time, so the walker lands exactly
			// on the point, and the next leg starts in the same frame.
			transform.position += deltaProgress*moveProgress;
			moveProgress = 0.0f;
			goToNextPoint();
		}
	}
		
 	/// <summary>
 	/// Resets the walk state before a road is walked; it clears peopleTarget and isRandomMove, so
 	/// callers set those afterwards.
 	/// </summary>
 	void startMoving() {
		currentRoadIndex = -1;
		isMoving = true;
		isArrived = false;
		peopleTarget = null;
		isRandomMove = false;

		if ( road.Count > 1 ) {
			// When the walker is already heading from road[0] to road[1], or stands on a point,
			// the first entry is skipped so it does not walk back; currentRoadIndex becomes 0.
			if ( lastRoadPoint == road[ 0 ] && nextRoadPoint == road[ 1 ] || lastRoadPoint == nextRoadPoint ) {
				currentRoadIndex ++;
				lastRoadPoint = road[ 1 ];
			}
		}
		// Inside a property stretch, when the upcoming point is the one just left, the walker
		// turns back. deltaProgress becomes its local backward axis, signed to point up or down
		// toward that point.
		if ( isActivRoadProperty && lastRoadPoint == road[ currentRoadIndex + 1 ] ) {
			SwapDirection();
			// Для получения направления
			deltaProgress = transform.TransformPoint( new Vector3( 0f, 0f, -1f ) ) - transform.position;
			// Для проверки знака
			Vector3 nextPoint = CWaypoins.Instance.getPoint( road[ currentRoadIndex + 1 ]).position;
			deltaProgress *= -Mathf.Sign( ( nextPoint - transform.position ).y );
		}
	}
	
	protected virtual void SwapDirection() {}

	
	private void goToNextPoint () {
		Vector3 p_next_position = new Vector3();
		if ( peopleTarget != null ) {
			p_next_position = NextTargetFollow();
		}
		else if ( isRandomMove ) {
			p_next_position = NextTargetRandom();
		}
		else {
			List<int> walking = road;
			p_next_position = NextTargetRoad();
			// Arrived set out on a new road, which is already under way.
			if ( road != walking ) return;
		}
		// Arrived at the road end: nothing is left to walk to.
		if ( !isMoving ) return;
		// Из-за угла преобразование
		p_next_position.z += p_next_position.y * angle;

		// Already here
		if ( p_next_position == transform.position ) {
			// The worker is already at this target, so it advances to the following one. At the
			// road end the isMoving check above stops the recursion.
			goToNextPoint ();
			return;
		}
		
		// If road point have property
		Vector3 p_next_direction = p_next_position;
		// Speed factor for this leg; ladders cut it to a quarter.
		float locSpeed = 1.0f;
		Point lrPPoint = CWaypoins.Instance.getPoint( lastRoadPoint );
		if ( lrPPoint != null && lrPPoint.property.Length > 0 ) {
			// A property waypoint other than the current road entry flips the stretch flag and
			// passes the property to the subclass.
			if ( lastRoadPoint != road[ currentRoadIndex ] ) {
				Debug.Log( "l " + lastRoadPoint + " n " + nextRoadPoint );
				isActivRoadProperty = !isActivRoadProperty;
				setRoadProperty( lrPPoint.property );
			}

			if ( isActivRoadProperty && lrPPoint.property.Contains( "Ladder" ) ) {
				// On a ladder the walker faces along the stored axis, signed by whether this leg
				// goes up or down, instead of facing the target.
				p_next_direction = deltaProgress * Mathf.Sign( ( p_next_position - transform.position ).y ) + transform.position;
				locSpeed /= 4f;
			}
		}

		// Example: a leg of 0.6 units at speed 0.03 gives moveProgress 20, and dividing by it
		// gives 0.03 units per second; on a ladder the divisor is 0.0075 and the leg takes 80
		// seconds.
		deltaProgress = p_next_position-transform.position;
		float distanceBetween = deltaProgress.magnitude;
		// Проверка, чтобы не делить на 0
		if(distanceBetween <= float.Epsilon) {
			goToNextPoint();
		}
		// Вычисление расстояния преодоления
		moveProgress = distanceBetween / (speed * locSpeed);
		// Вычисление скорости, учитывая расстояние между точками (вектор)
		deltaProgress /= moveProgress;		
		nextDirection(p_next_direction);


		// Legs leaving a property waypoint take their first step at once instead of waiting for
		// the next Update.
		if ( lrPPoint != null && lrPPoint.property.Length > 0 ) {
			move();
		}
	}
	
	protected virtual void setRoadProperty( string property ) {}
	
	private Vector3 NextTargetRoad() {
		// lastRoadPoint moves only from the second entry on, and negative entries are never
		// recorded as waypoints.
		if ( currentRoadIndex > 0 && road[ currentRoadIndex ] >= 0 ) {
			lastRoadPoint = road[ currentRoadIndex ];
		}
		
		currentRoadIndex ++;
		if ( currentRoadIndex < road.Count && road[ currentRoadIndex ] >= 0 ) {
			nextRoadPoint = road[ currentRoadIndex ];
		}
		else {
			// A -1 entry or the end of road reports targetRoadIndex as the next point, which
			// Update compares against.
			nextRoadPoint = targetRoadIndex;
		}

		// Follow and problem state are cleared before Arrived, so a subclass may start a new walk
		// from it.
		if ( currentRoadIndex >= road.Count ) {
			isMoving = false;
			isArrived = true;
			current_problem_object = null;
			peopleTarget = null;
			Arrived();
			if ( isInHome() )
				lastRoadPoint = home_point;
			// goToNextPoint does not walk to this position: isMoving is false now, or Arrived set
			// out on a new road.
			return transform.position;
		}
		
		// A missing waypoint, as for a -1 entry, gives the free end position.
		Point currentPoint = CWaypoins.Instance.getPoint( road[currentRoadIndex] );
		Vector3 next_position;
		if ( currentPoint != null )
			next_position = currentPoint.position;
		else
			next_position = finish_point_offset;

		return next_position;
	}
	
	/// <summary>
	/// road holds one entry, the current waypoint. Each call picks a random child that is not
	/// dangerous and overwrites road[0] with it, so the wander goes on until a move call replaces
	/// road. At least one such child must exist.
	/// </summary>
	private Vector3 NextTargetRandom () {
		Point lPoint = CWaypoins.Instance.getPoint( road[0] );
		if ( road[ 0 ] >= 0 ) {
			lastRoadPoint = road[ 0 ];
		}
		List<int> noDanger = new List<int>();
		for ( int i = 0; i < lPoint.childs.Count; i ++ ) {
			if ( !lPoint.childs[ i ].isDanger() ) {
				noDanger.Add( i );
			}
		}

		int random = noDanger[ UnityEngine.Random.Range( 0, noDanger.Count ) ];
		road[ 0 ] = lPoint.childs[ random ].point_number;
		nextRoadPoint = road[ 0 ];
		return lPoint.childs[ random ].position;
	}
		
	/// <summary>
	/// An empty path leaves the walker standing, with road emptied.
	/// </summary>
	public void moveFromTo(int from, int to) {
		road.Clear();
		road = CWaypoins.Instance.getPath( from, to );
		if(road.Count == 0)
			return;
		
		startMoving();
		goToNextPoint();
	}
	
	public void moveTo(int to) {
		road.Clear();
		// The path starts at the last waypoint if it is safe, else at the next one if safe, else
		// at the waypoint found from the current position.
		if ( lastRoadPoint >= 0 && !CWaypoins.Instance.getPoint( lastRoadPoint ).isDanger() )
			road = CWaypoins.Instance.getPath( lastRoadPoint, to );
		else if ( nextRoadPoint >= 0 && !CWaypoins.Instance.getPoint( nextRoadPoint ).isDanger() )
			road = CWaypoins.Instance.getPath( nextRoadPoint, to );
		else
			road = CWaypoins.Instance.getPath( transform.position, to );
		if(road.Count == 0)
			return;
		// Set only once a path exists, so a failed call keeps the old target.
		targetRoadIndex = to;
		string wr = "Worker road: ";
		for ( int i = 0; i < road.Count; i++ )
			wr += road[ i ] + "; ";
		Debug.Log( "l " + lastRoadPoint + " n " + nextRoadPoint + " ||" + wr );
		startMoving();
		goToNextPoint();
	}

	/// <summary>
	/// Ends the walk at _offset. When _offset is the final waypoint's own position, the end moves
	/// to where a 2D line cast meets a collider; with no hit the plain walk to the waypoint is
	/// kept.
	/// </summary>
	public void moveTo(int to, Vector3 _offset) {
		moveTo( to );
		if(road.Count == 0)
			return;
		
		// Если финиш - есть точка на карте
		if ( CWaypoins.Instance.getPoint( road[ road.Count - 1 ] ).position == _offset )
		{
			// Если более 2х - вычисление тренбуемого положения рабочего
			if ( road.Count >= 2 )
				_offset = getOffset( road[ road.Count - 1 ], road[ road.Count - 2 ] );
			else
				_offset = getOffset( _offset, transform.position );
			// Если недоступно, возвращаемся
			if ( float.IsNaN( _offset.x ) ) return;
		}
		// Выкидываем последнюю точку
		road[ road.Count - 1 ] = -1;

		finish_point_offset = _offset;
		finish_point_offset.z = 0f;
		
		// With -1 here, the free end leg reports nextRoadPoint -1, which Update does not check.
		targetRoadIndex = -1;
		
		// Если едем в последнюю точку
		if ( road.Count -1 == currentRoadIndex ) {
			// moveTo already started the walk; it is restarted only when the walker was on the
			// last leg, so the new end takes effect now.
			startMoving();
			goToNextPoint ();
		}
	}


	/// <summary>
	/// Stops before the first dangerous waypoint. Example: path 4, 7, 9, 12 with danger at index 2
	/// becomes 4, 7, -1, targetRoadIndex 9, and the end is the cast hit between 7 and 9. The danger
	/// index must be at least 1.
	/// </summary>
	public void moveMaxTo(int to) {
		road = CWaypoins.Instance.getPath( lastRoadPoint, to );
		int danger_index = CWaypoins.Instance.isRoadDangerIndex( road );
		if ( danger_index >= 0 ) {
			// Вычисление финиша в крайней точке
			finish_point_offset = getOffset( road[ danger_index - 1 ], road[ danger_index ] );
			finish_point_offset.z = 0f;
			// Отнимаем от дороги опасные точки в конце
			road.RemoveRange( danger_index + 1, road.Count - danger_index - 1 );
			targetRoadIndex = road[ danger_index ];
			road[ danger_index ] = -1;
		}
		startMoving();
		goToNextPoint();
	}

	/**
	 * Получение сдвига от конца препятствия
	 * @param inPoint: Последняя точка, с которой осуществляется пересечение
	 * @param outPoint: Пересекаемая точка, до которой идёт рассчет
	 * @return Вектор до которого будет двигаться рабочий. Тип Vector3
	 */ 
	private Vector3 getOffset(Vector3 inPoint, Vector3 outPoint) {
		// Casts from outPoint toward inPoint and takes the last hit, the one farthest from
		// outPoint; NaN in every component means no hit.
		RaycastHit2D[] inRays = Physics2D.LinecastAll( outPoint, inPoint );
		if ( inRays.Length <= 0 ) 
			return new Vector3( float.NaN, float.NaN, float.NaN );
		return inRays[ inRays.Length - 1 ].point;
	}

	private Vector3 getOffset(int penult, int last) {
		Vector3 penult_p = CWaypoins.Instance.getPoint( penult ).position;
		Vector3 last_p = CWaypoins.Instance.getPoint( last ).position;

		return getOffset( penult_p, last_p );
	}
	
	/// <summary>
	/// Uses only x and y; a zero vector keeps the current rotation. A running turn is stopped
	/// first, so two turns never overlap.
	/// </summary>
	public void nextDirection(Vector3 p_next_position, bool immediately=false) {
		Vector2 vector = p_next_position - transform.position;
		if(vector.sqrMagnitude <= float.Epsilon) return;
		Quaternion toRot = startRotation * CommonIncludes.DirectionByVector2(vector);
		if(last_rotation_coroutine != null) StopCoroutine(last_rotation_coroutine);
		if(immediately) {
			transform.rotation = toRot;
			return;
		} 
		last_rotation_coroutine = StartCoroutine(smoothlyRotation(transform.rotation, toRot));
	}
	private Coroutine last_rotation_coroutine;
	IEnumerator smoothlyRotation(Quaternion from_rot, Quaternion to_rot) {
		// Turns over 0.15 seconds, then snaps to the exact end rotation.
		float elapsed_time = 0f, rot_time = 0.15f;
		while(elapsed_time < rot_time) {
			elapsed_time += Time.deltaTime;
			transform.rotation = Quaternion.Lerp(from_rot, to_rot, elapsed_time/rot_time);
			yield return null;
		}
		transform.rotation = to_rot;

		yield break;
	}

	public void FollowTo( CPeople _target ) {
		// Получение последней или ближайшей точку дороги _target
		int _target_r_index = _target.currentRoadIndex;
		int _targetIndex = 0;
		if ( _target_r_index >= 0 && _target_r_index < _target.road.Count )
			_targetIndex = _target.road[ _target_r_index ];
		else
			_targetIndex = CWaypoins.Instance.getNearPoint( _target.transform.position );

		road.Clear();
		road = CWaypoins.Instance.getPath( lastRoadPoint, _targetIndex );
		startMoving();
		goToNextPoint();

		// Set after the first leg because startMoving clears it; from the second leg on,
		// NextTargetFollow picks the legs.
		peopleTarget =_target;
	}
	
	private Vector3 NextTargetFollow() {
		// Only when its own road is used up does the follower plan a new path to the target's
		// current point, or to the one before it when it already stands there.
		if ( currentRoadIndex + 1 >= road.Count ) {
			int _target_r_index = peopleTarget.currentRoadIndex;
			int _targetIndex = 0;
			if ( _target_r_index >= 0 && _target_r_index < peopleTarget.road.Count ) {
				if ( road[ currentRoadIndex ] == peopleTarget.road[ _target_r_index ] && _target_r_index != 0 )
					_targetIndex = peopleTarget.road[ _target_r_index - 1 ];
				else
					_targetIndex = peopleTarget.road[ _target_r_index ];
				road.Clear();
				road = CWaypoins.Instance.getPath(transform.position, _targetIndex);
				targetRoadIndex = _targetIndex;
				currentRoadIndex = -1;
			}
		}
		return NextTargetRoad();		
	}


	// Случайное движение из текущей точки
	protected void RandomMove() {
		int started_from = lastRoadPoint;
		road.Clear();
		road.Add( started_from );
		startMoving();
		goToNextPoint();
		// Set last because startMoving clears it; the first leg runs on the one-entry road.
		isRandomMove = true;
	}
	
	public virtual void setVisible(bool b) {
		foreach(Renderer renderer in AllRenderer)
			renderer.enabled = b;
		GameObject fast_particle_go = CommonIncludes.getChildGameObject(gameObject, "fast_particle");
		if(fast_particle_go) {
			ParticleSystem p_fast = fast_particle_go.GetComponent<ParticleSystem>();
			if(b) p_fast.Play();
			else p_fast.Stop();
		}
	}
	
	public bool isVisible() {
		// Reads the first collected renderer, so Start must have found at least one.
		return AllRenderer[0].enabled;
	}
	
	public void setEffectByName(string _name, bool b) {
		GameObject particle_go = CommonIncludes.getChildGameObject(gameObject, _name);
		if(!particle_go) return;
		particle_go.SetActive(b);
		// A hidden walker keeps the effect object active but its particles stopped.
		if(!isVisible())
			particle_go.GetComponent<ParticleSystem>().Stop();
	}

	/// <summary>
	/// Ignored after arrival. Resuming steps currentRoadIndex back so NextTargetRoad picks the same
	/// entry again and faces it; the leg's remaining time and velocity are kept.
	/// </summary>
	public void pauseMove( bool b ) {
		if ( isArrived )
			return;
		isMoving = !b;
		if ( isMoving ) {
			currentRoadIndex --;
			Vector3 p_next_position = NextTargetRoad();
			nextDirection(p_next_position);
		}
	}

	public void goHome() {
		moveTo( home_point, home );
		// moveTo with an offset sets targetRoadIndex to -1; restoring it keeps the home waypoint
		// out of Update's danger check.
		targetRoadIndex = home_point;

		Debug.Log("Worker go home");
	}
	
	public bool isInHome() {
		// Depth is left out: it follows y on the way, while home keeps its raw depth.
		return ( (Vector2)( transform.position - home ) ).sqrMagnitude < 0.1f;
	}

	protected virtual void Arrived() {}

	void searchColliders() {
		// Finds the first dangerous waypoint ahead and stops there. problemOnRoad runs only when
		// the walker is inside that object's collider zone and it is a new object; with no danger
		// ahead, the remembered object is cleared.
		if ( road.Count == 0 || currentRoadIndex < 0 || currentRoadIndex >= road.Count ) return;
		for ( int i = currentRoadIndex; i < road.Count - 1; i++ ) {
			if ( CWaypoins.Instance.getPoint( road[ i ] ).isDanger() ) {
				CUniversalObject problem = CLevelController.Instance.getObjectByPlacePos( road[ i ] );
				if ( problem.pointInObjectColliderZone( transform.position ) && problem != current_problem_object ) {
					current_problem_object = problem;
					problemOnRoad( current_problem_object );
				}
				return;
			}

		}
		current_problem_object = null;
	}

	protected virtual void problemOnRoad(CUniversalObject problem) {
		print( "PEOPLE IN PROBLEM ZONE!!!!!!" );
	}
	
	protected virtual void problemIsSolved() {
		print( "PROBLEM IS SOLVED!!!!!!" );
		current_problem_object = null;
		// Resuming goes through pauseMove, so nothing happens if the walker has already arrived.
		pauseMove( false );
	}
	
	public int getLastRoadPoint() {
		return lastRoadPoint;
	}
	public void ForceStop(bool isStop) {
		isForceStop = isStop;
	}
}
}
