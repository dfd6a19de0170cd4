using UnityEngine;

public sealed class SP_AirplaneSquadron
{
	/// <summary>
	/// The array always holds MAX_NUM_AIRPLANES planes, all created in the constructor and reused
	/// through Activate.
	/// </summary>
	private SP_DefaultAirplane[ ] _airplanesM = new SP_DefaultAirplane[ Common_StaticData.MiscellaneousGameSettings.MAX_NUM_AIRPLANES ];

	public delegate void LocalPositionInquiry( RadarScopeAndLocalPositionPair radarScopeGridCoords );
	public LocalPositionInquiry OnInquireLocalPosition;

	public sealed class RadarScopeAndLocalPositionPair
	{
		private readonly Vector2 _radarScopeGridCoordsM;
		private bool _compatiblePairM;
		/// <summary>
		/// The position stays NO_COORDS until a listener fills it in.
		/// </summary>
		private Vector2 _localPositionM = Common_StaticData.MiscellaneousGameSizes.NO_COORDS;

		public RadarScopeAndLocalPositionPair( Vector2 radarScopeGridCoords )
		{
			_radarScopeGridCoordsM = radarScopeGridCoords;
		}

		public Vector2 RadarScopeGridCoords {
			get {
				return _radarScopeGridCoordsM;
			}
		}

		public Vector2 LocalPosition {
			get {
				return _localPositionM;
			}
			set {	
				_localPositionM = value;
			}
		}

		public bool CompatiblePair {
			get {
				return _compatiblePairM;
			}
			set {
				_compatiblePairM = value;
			}
		}

		public RadarScopeAndLocalPositionPair Clone( )
		{
			// The copy carries over the local position and the compatibility flag, not just the
			// grid coordinates.
			return new RadarScopeAndLocalPositionPair( _radarScopeGridCoordsM ) { LocalPosition = _localPositionM, CompatiblePair = _compatiblePairM };
		}
	}
	
	public delegate void TargetBombedNotify( );
	public TargetBombedNotify OnTargetBombed;

	public SP_AirplaneSquadron( AirplaneSquadronInitParams init )
	{
		for( int i = 0 ; i < _airplanesM.Length ; i++ ) {
			_airplanesM[ i ] = new SP_DefaultAirplane( init, false );

			// A plane's query is rejected if any plane, the asker included, already occupies the
			// cell. Only free cells are passed on to the squadron's listener.
			_airplanesM[ i ].OnInquireLocalPosition += delegate( RadarScopeAndLocalPositionPair radarScopeGridCoords ) {
				foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
					if( ( ( eachPlane != null ) && ( eachPlane.IsOccupyingRadarScopeGridCoords( radarScopeGridCoords.RadarScopeGridCoords ) ) ) ) {
						radarScopeGridCoords.CompatiblePair = false;
						return;
					}
				}
				
				// Invoking a null delegate throws, so the query is forwarded only when someone
				// listens.
				if( OnInquireLocalPosition != null ) { // kind of silly, but yeah
					OnInquireLocalPosition( radarScopeGridCoords );
				}
			};

			_airplanesM[ i ].OnTargetBombed += delegate( ) {
				if( OnTargetBombed != null ) { // kind of silly, but yeah
					OnTargetBombed( );
				}
			};
		}
	}
	
	// airplane crossing into new "square" - this defines behavior of other interactions
	public void RadarSweepChange( int maxActiveAirplanes )
	{
		// Activation runs first so that planes just switched on also get a course in this sweep.
		ActivatePlanesAtNewRadarSweep( maxActiveAirplanes );

		// check all the airplanes we got -- some just switched to an active state
		foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
			if( eachPlane != null ) {
				eachPlane.SetCourseAtNewRadarSweep( );
			}
		}
	}
	
	// airplane crossing into new point on the screen - called many times within one radar sweep
	public void RadarSweepNewPosition( int position )
	{
		foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
			if( eachPlane != null ) {
				eachPlane.RadarSweepNewPosition( position );
			}
		}
	}
	
	public int CheckImpact( SP_FlakBattery.FlakImpactStatus impact )
	{
		int retVal = 0;
		foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
			// we hit it and destroyed it
			if( eachPlane != null ) {
				// The result counts the planes that report being destroyed by this impact.
				retVal += ( eachPlane.CheckImpact( impact ) ? 1 : 0 );
			}
		}

		return retVal;
	}
	
	public void ActivatePlanesAtNewRadarSweep( int maxActiveAirplanes )
	{
		// sanity check
		int maxActivePlanes = ( 0 > maxActiveAirplanes ? 0 : ( Common_StaticData.MiscellaneousGameSettings.MAX_NUM_AIRPLANES <= maxActiveAirplanes ? Common_StaticData.MiscellaneousGameSettings.MAX_NUM_AIRPLANES : maxActiveAirplanes ) );
		int currentActive = 0;
		int onStart = 0;

		foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
			if( eachPlane != null ) {
				currentActive += ( eachPlane.IsActive ? 1 : 0 );
			}
		}

		foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
			if( eachPlane != null ) {
				if( eachPlane.NextPosition != null ) {
					// Both the next and the current position are counted, so one plane in row 0
					// can add 2.
					onStart += ( eachPlane.NextPosition.RadarScopeGridCoords.y == 0 ? 1 : 0 );
				}
				if( eachPlane.CurrentPosition != null ) {
					onStart += ( eachPlane.CurrentPosition.RadarScopeGridCoords.y == 0 ? 1 : 0 );
				}
			}
		}

		// we selected max number of planes that can be up, and they're all up, so do nothing
		int howManyToActivate = 0;
		// we haven't selected max number of planes that can be up, so replace all which were lost, but not more
		if( maxActivePlanes > currentActive ) {
			howManyToActivate = maxActivePlanes - currentActive;
		}
		
		// prevent unfair starts from screen edge
		if( ( Common_StaticData.MiscellaneousGameSettings.MAX_FIRST_ROW_NUM_AIRPLANES - onStart ) < howManyToActivate ) {
			howManyToActivate = Common_StaticData.MiscellaneousGameSettings.MAX_FIRST_ROW_NUM_AIRPLANES - onStart;
		}
		
		if( 0 < howManyToActivate ) {
			int activationCounter = 0;
			foreach( SP_DefaultAirplane eachPlane in _airplanesM ) {
				if( eachPlane != null ) {
					if( !eachPlane.IsActive ) {
						// reactivate
						eachPlane.Activate( );
						++activationCounter;
						if( howManyToActivate <= activationCounter ) {
							break;
						}
					}
				}
			}
		}
	}
	
	// constructor-only struct, be careful not to call more than once as many parameters
	public struct AirplaneSquadronInitParams
	{	
		public readonly GameObject planeSilhouettesParentM;
		public readonly GameObject defaultPlaneSilhouettePrefabM;
		public readonly GameObject defaultPlaneSilhouetteShadow1PrefabM;
		public readonly GameObject defaultPlaneSilhouetteShadow2PrefabM;

		public AirplaneSquadronInitParams( GameObject planeSilhouettesParent, GameObject defaultPlaneSilhouettePrefab, GameObject defaultPlaneSilhouetteShadow1Prefab, GameObject defaultPlaneSilhouetteShadow2Prefab )
		{
			planeSilhouettesParentM = planeSilhouettesParent;
			defaultPlaneSilhouettePrefabM = defaultPlaneSilhouettePrefab;
			defaultPlaneSilhouetteShadow1PrefabM = defaultPlaneSilhouetteShadow1Prefab;
			defaultPlaneSilhouetteShadow2PrefabM = defaultPlaneSilhouetteShadow2Prefab;
		}
	}

	public struct AirplaneCourse
	{
		public const int LEFT = 0;
		public const int DOWN_LEFT = 1;
		public const int DOWN = 2;
		public const int DOWN_RIGHT = 3;
		public const int RIGHT = 4;
		
		/// <summary>
		/// This is the number of courses, so valid values are 0 to MAX_COURSE - 1.
		/// </summary>
		public const int MAX_COURSE = 5;
	}
}
