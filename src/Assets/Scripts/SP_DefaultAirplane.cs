/*
 * Moves one enemy airplane across a radar-scope grid and redraws its image column by column as a
 * sweep passes. SetCourseAtNewRadarSweep runs once per sweep and picks the next grid cell through
 * the OnInquireLocalPosition callback. RadarSweepNewPosition then runs for each swept column to
 * move, show or hide the images and to make the next position current. Two optional shadow images
 * trail the plane, each taking the cell its predecessor held one sweep earlier. A flak hit through
 * CheckImpact ends the flight by deactivating the plane, and so does reaching row 19, which also
 * raises OnTargetBombed.
 */
using UnityEngine;
using static Common_StaticData.MiscellaneousGameSizes;

public sealed class SP_DefaultAirplane
{
    /// <summary>
    /// Current is the cell whose image is committed; next is the cell chosen for the coming sweep,
    /// set to null once it becomes current. The shadow pairs follow the same rule.
    /// </summary>
    private SP_AirplaneSquadron.RadarScopeAndLocalPositionPair
        _currentPositionM,
        _nextPositionM,
        _currentShadow1PositionM,
        _nextShadow1PositionM,
        _currentShadow2PositionM,
        _nextShadow2PositionM;

    /// <summary>
    /// Parent and prefabs come from the init params, and every silhouette instance below is cloned
    /// from one of these prefabs.
    /// </summary>
    private readonly GameObject
        _silhouetteParentM,
        _silhouettePrefabM,
        _silhouetteShadow1PrefabM,
        _silhouetteShadow2PrefabM;

    /// <summary>
    /// Each position has its own image, so while the sweep is between the old and new columns the
    /// current and next images can both be visible.
    /// </summary>
    private GameObject
        _currentSilhouetteM,
        _nextSilhouetteM,
        _currentSilhouetteShadow1M,
        _nextSilhouetteShadow1M,
        _currentSilhouetteShadow2M,
        _nextSilhouetteShadow2M;

    /// <summary>
    /// The three visible flags record whether the next image was already shown during this sweep.
    /// When the sweep reaches the old column, they decide whether the current image moves to the
    /// next cell or simply disappears.
    /// </summary>
    private bool
        _nextSilhouetteVisibleM,
        _nextSilhouetteShadow1VisibleM,
        _nextSilhouetteShadow2VisibleM,
        _isActiveM,
        _alsoShowShadowsM;

    /// <summary>
    /// Asked to fill in a pair for a grid cell. SetCourseAtNewRadarSweep does nothing while this is
    /// null, and it treats a pair as usable only if CompatiblePair is true after this call.
    /// </summary>
    public SP_AirplaneSquadron.LocalPositionInquiry OnInquireLocalPosition;
    /// <summary>
    /// Raised, if set, after the plane has been deactivated on row 19.
    /// </summary>
    public SP_AirplaneSquadron.TargetBombedNotify OnTargetBombed;

    /// <summary>
    /// Images are created at once. When alsoShowShadows is false the four shadow objects stay null,
    /// which is why every shadow step checks _alsoShowShadowsM first.
    /// </summary>
    public SP_DefaultAirplane(
        SP_AirplaneSquadron.AirplaneSquadronInitParams init,
        bool alsoShowShadows = false)
    {
        _silhouetteParentM = init.planeSilhouettesParentM;
        _silhouettePrefabM = init.defaultPlaneSilhouettePrefabM;
        _silhouetteShadow1PrefabM = init.defaultPlaneSilhouetteShadow1PrefabM;
        _silhouetteShadow2PrefabM = init.defaultPlaneSilhouetteShadow2PrefabM;
        _alsoShowShadowsM = alsoShowShadows;
        InitPrefabs();
    }

    private void InitPrefabs()
    {
        // Shadow2 is instantiated first, then shadow1, then the plane, so under the shared parent
        // the plane images come after the shadow images in sibling order.
        if (_alsoShowShadowsM)
        {
            _currentSilhouetteShadow2M = InitSilhouette(
                _silhouetteParentM,
                _silhouetteShadow2PrefabM,
                "currentSilhouetteShadow2");

            _nextSilhouetteShadow2M = InitSilhouette(
                _silhouetteParentM,
                _silhouetteShadow2PrefabM,
                "nextSilhouetteShadow2");

            _currentSilhouetteShadow1M = InitSilhouette(
                _silhouetteParentM,
                _silhouetteShadow1PrefabM,
                "currentSilhouetteShadow1");

            _nextSilhouetteShadow1M = InitSilhouette(
                _silhouetteParentM,
                _silhouetteShadow1PrefabM,
                "nextSilhouetteShadow1");
        }

        _currentSilhouetteM = InitSilhouette(
            _silhouetteParentM,
            _silhouettePrefabM,
            "currentSilhouette");

        _nextSilhouetteM = InitSilhouette(
            _silhouetteParentM,
            _silhouettePrefabM,
            "nextSilhouette");
    }

    private GameObject InitSilhouette(
        GameObject parent,
        GameObject prefab,
        string suffix)
    {
        GameObject silhouette = Object.Instantiate(prefab);
        // Names take the form SP_DefaultAirplane.nextSilhouette_GeneratedImage, which tells the
        // instances apart in the hierarchy.
        silhouette.name = GetType().Name + "." + suffix + "_GeneratedImage";

        RectTransform rt = silhouette.GetComponent<RectTransform>();
        // Each instance starts at NO_COORDS, the same place HideSilhouette uses, so it begins
        // hidden, sized as a DEFAULT_AIRPLANE_SIZE square.
        rt.localPosition = new Vector3(
            NO_COORDS.x,
            NO_COORDS.y,
            0.0f);
        rt.localScale = Vector3.one;
        rt.sizeDelta = new Vector2(DEFAULT_AIRPLANE_SIZE, DEFAULT_AIRPLANE_SIZE);
        rt.transform.SetParent(parent.transform);

        return silhouette;
    }

    public SP_AirplaneSquadron.RadarScopeAndLocalPositionPair NextPosition
    {
        get { return _nextPositionM; }
    }

    public SP_AirplaneSquadron.RadarScopeAndLocalPositionPair CurrentPosition
    {
        get { return _currentPositionM; }
    }

    /// <summary>
    /// Chooses _nextPositionM for the coming sweep and shifts the shadow trail one step. It moves
    /// no image; that happens in RadarSweepNewPosition.
    /// </summary>
    public void SetCourseAtNewRadarSweep()
    {
        if (OnInquireLocalPosition == null)
        {
            return;
        }

        // Cleared every sweep, even for an inactive plane, so a flag from the previous sweep never
        // carries into this one.
        _nextSilhouetteVisibleM = false;
        _nextSilhouetteShadow1VisibleM = false;
        _nextSilhouetteShadow2VisibleM = false;

        if (_isActiveM)
        {
            _nextPositionM = null;
            SP_AirplaneSquadron.RadarScopeAndLocalPositionPair npair = null;

            // A plane with no position enters on row 0 in a random column from 0 to
            // RADAR_SCOPE_CELLS_NUM_COLUMNS - 1, because the int overload of Random.Range excludes
            // its upper bound. It retries columns until the callback reports a compatible pair.
            if (_currentPositionM == null)
            {
                do
                {
                    npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(
                        new Vector2(Random.Range(0, RADAR_SCOPE_CELLS_NUM_COLUMNS), 0.0f));
                    OnInquireLocalPosition(npair);
                } while (npair.CompatiblePair == false);
            }
            else if ((int)_currentPositionM.RadarScopeGridCoords.y != 19)
            {
                // Reached only above row 19. A plane on row 19 gets no next position, so
                // _nextPositionM stays null and RadarSweepNewPosition handles it as a bombing.
                // Rows grow downward here: DOWN adds Vector2.up, which is (0, 1).
                bool leftMovingPossibilityTested =
                    false,
                    downLeftMovingPossibilityTested =
                    false,
                    downMovingPossibilityTested =
                    false,
                    downRightMovingPossibilityTested =
                    false,
                    rightMovingPossibilityTested =
                    false;

                do
                {
                    // The airplane tries its moves in a random order until one is free.

                    switch (Random.Range(0, SP_AirplaneSquadron.AirplaneCourse.MAX_COURSE))
                    {
                        case SP_AirplaneSquadron.AirplaneCourse.LEFT:
                            // An already tried course jumps by continue straight to the while
                            // test. There the previous, incompatible pair keeps the loop running
                            // and another course is drawn.
                            if (leftMovingPossibilityTested) continue;
                            npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(_currentPositionM.RadarScopeGridCoords + Vector2.left);
                            leftMovingPossibilityTested = true;
                            break;
                        case SP_AirplaneSquadron.AirplaneCourse.DOWN_LEFT:
                            if (downLeftMovingPossibilityTested) continue;
                            // Down-left is (-1, +1): from (4, 7) it tests (3, 8).
                            npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(_currentPositionM.RadarScopeGridCoords + new Vector2(-1.0f, 1.0f));
                            downLeftMovingPossibilityTested = true;
                            break;
                        case SP_AirplaneSquadron.AirplaneCourse.DOWN:
                            if (downMovingPossibilityTested) continue;
                            npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(_currentPositionM.RadarScopeGridCoords + Vector2.up);
                            downMovingPossibilityTested = true;
                            break;
                        case SP_AirplaneSquadron.AirplaneCourse.DOWN_RIGHT:
                            if (downRightMovingPossibilityTested) continue;
                            // Vector2.one gives down-right: (4, 7) becomes (5, 8).
                            npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(_currentPositionM.RadarScopeGridCoords + Vector2.one);
                            downRightMovingPossibilityTested = true;
                            break;
                        case SP_AirplaneSquadron.AirplaneCourse.RIGHT:
                            if (rightMovingPossibilityTested) continue;
                            npair = new SP_AirplaneSquadron.RadarScopeAndLocalPositionPair(_currentPositionM.RadarScopeGridCoords + Vector2.right);
                            rightMovingPossibilityTested = true;
                            break;
                    }

                    OnInquireLocalPosition(npair);

                    // If all five courses have been tried and the last is still incompatible, the
                    // plane stays on its current cell. Next then equals current, so
                    // RadarSweepNewPosition commits it through the same-column branch.
                    if (npair.CompatiblePair == false && leftMovingPossibilityTested && downLeftMovingPossibilityTested && downMovingPossibilityTested && downRightMovingPossibilityTested && rightMovingPossibilityTested)
                    {
                        npair = _currentPositionM;
                        break;
                    }
                } while (npair.CompatiblePair == false);
            }
            _nextPositionM = npair;
        }

        #region Shadows

        // Runs whether or not the plane is active. Shadow1 gets a clone of where the plane was and
        // shadow2 a clone of where shadow1 was, so after deactivation the null plane position
        // empties the trail one sweep per shadow.
        if (_alsoShowShadowsM)
        {
            if (_currentPositionM != null)
            {
                _nextShadow1PositionM = _currentPositionM.Clone();
            }
            else
            {
                _nextShadow1PositionM = null;
            }

            if (_currentShadow1PositionM != null)
            {
                _nextShadow2PositionM = _currentShadow1PositionM.Clone();
            }
            else
            {
                _nextShadow2PositionM = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Called with each swept column index. It compares that index with the integer column of the
    /// next and current positions of the plane and of each shadow.
    /// </summary>
    public void RadarSweepNewPosition(int position)
    {
        #region plane position at X = position

        // Sweep on the new column. If the old image is in another column, the new image is shown
        // beside it until the sweep reaches the old column; otherwise the current image jumps
        // straight to the new cell. Example: with current x=5 and next x=4, position 4 shows the
        // next image, and position 5 later moves the current image to x=4 and hides the next one.
        if (_nextPositionM != null &&
            position == (int)_nextPositionM.RadarScopeGridCoords.x)
        {
            if (_currentPositionM != null &&
                (int)_nextPositionM.RadarScopeGridCoords.x != (int)_currentPositionM.RadarScopeGridCoords.x)
            {
                _nextSilhouetteVisibleM = true;
                PlaceSilhouette(_nextSilhouetteM, _nextPositionM.LocalPosition);
            }
            else
            {
                HideSilhouette(_nextSilhouetteM);
                PlaceSilhouette(_currentSilhouetteM, _nextPositionM.LocalPosition);
                _currentPositionM = _nextPositionM;
                _nextPositionM = null;
            }
        }
        else if (_currentPositionM != null &&
                    position == (int)_currentPositionM.RadarScopeGridCoords.x)
        {
            // Target Bombed ?
            if ((int)_currentPositionM.RadarScopeGridCoords.y == 19)
            {
                // Reached when the sweep hits the column of a plane on row 19. Deactivate hides
                // both plane images before the notification is raised.
                Deactivate();
                if (OnTargetBombed != null)
                {
                    OnTargetBombed();
                }
            }
            else if (_nextSilhouetteVisibleM)
            {
                // The new image was already shown, so the current image takes its place: it moves
                // to the next cell, or is hidden if no next position remains, and the next
                // position becomes current.
                HideSilhouette(_nextSilhouetteM);
                if (_nextPositionM != null)
                {
                    PlaceSilhouette(_currentSilhouetteM, _nextPositionM.LocalPosition);
                }
                else
                {
                    HideSilhouette(_currentSilhouetteM);
                }
                _currentPositionM = _nextPositionM;
                _nextPositionM = null;
            }
            else
            {
                // Reached when the old column is swept before the new one, or when there is no
                // next position: the plane vanishes until the sweep reaches the next column. There
                // the null current position sends it into the jump branch. Example: with current
                // x=5 and next x=6, position 5 hides it and position 6 shows it at x=6.
                HideSilhouette(_currentSilhouetteM);
                _currentPositionM = null;
            }
        }
        #endregion
        #region shadow1 position at X = position

        // The shadows repeat the plane's column logic without the row-19 check, so they never
        // raise OnTargetBombed.
        if (_alsoShowShadowsM)
        {
            if (_nextShadow1PositionM != null &&
                position == (int)_nextShadow1PositionM.RadarScopeGridCoords.x)
            {
                if (_currentShadow1PositionM != null &&
                    (int)_nextShadow1PositionM.RadarScopeGridCoords.x != (int)_currentShadow1PositionM.RadarScopeGridCoords.x)
                {
                    _nextSilhouetteShadow1VisibleM = true;
                    PlaceSilhouette(_nextSilhouetteShadow1M, _nextShadow1PositionM.LocalPosition);
                }
                else
                {
                    HideSilhouette(_nextSilhouetteShadow1M);
                    PlaceSilhouette(_currentSilhouetteShadow1M, _nextShadow1PositionM.LocalPosition);
                    _currentShadow1PositionM = _nextShadow1PositionM;
                    _nextShadow1PositionM = null;
                }
            }
            else if (_currentShadow1PositionM != null &&
                position == (int)_currentShadow1PositionM.RadarScopeGridCoords.x)
            {
                if (_nextSilhouetteShadow1VisibleM)
                {
                    HideSilhouette(_nextSilhouetteShadow1M);
                    if (_nextShadow1PositionM != null)
                    {
                        PlaceSilhouette(_currentSilhouetteShadow1M, _nextShadow1PositionM.LocalPosition);
                    }
                    else
                    {
                        HideSilhouette(_currentSilhouetteShadow1M);
                    }
                    _currentShadow1PositionM = _nextShadow1PositionM;
                    _nextShadow1PositionM = null;
                }
                else
                {
                    HideSilhouette(_currentSilhouetteShadow1M);
                    _currentShadow1PositionM = null;
                }
            }
            #endregion
            #region shadow2 position at X = position

            // Same steps for shadow2, which follows the cell shadow1 held one sweep earlier.
            if (_nextShadow2PositionM != null &&
                position == (int)_nextShadow2PositionM.RadarScopeGridCoords.x)
            {
                if (_currentShadow2PositionM != null &&
                    (int)_nextShadow2PositionM.RadarScopeGridCoords.x != (int)_currentShadow2PositionM.RadarScopeGridCoords.x)
                {
                    _nextSilhouetteShadow2VisibleM = true;
                    PlaceSilhouette(_nextSilhouetteShadow2M, _nextShadow2PositionM.LocalPosition);
                }
                else
                {
                    HideSilhouette(_nextSilhouetteShadow2M);
                    PlaceSilhouette(_currentSilhouetteShadow2M, _nextShadow2PositionM.LocalPosition);
                    _currentShadow2PositionM = _nextShadow2PositionM;
                    _nextShadow2PositionM = null;
                }
            }
            else if (_currentShadow2PositionM != null &&
                position == (int)_currentShadow2PositionM.RadarScopeGridCoords.x)
            {
                if (_nextSilhouetteShadow2VisibleM)
                {
                    HideSilhouette(_nextSilhouetteShadow2M);
                    if (_nextShadow2PositionM != null)
                    {
                        PlaceSilhouette(_currentSilhouetteShadow2M, _nextShadow2PositionM.LocalPosition);
                    }
                    else
                    {
                        HideSilhouette(_currentSilhouetteShadow2M);
                    }
                    _currentShadow2PositionM = _nextShadow2PositionM;
                    _nextShadow2PositionM = null;
                }
                else
                {
                    HideSilhouette(_currentSilhouetteShadow2M);
                    _currentShadow2PositionM = null;
                }
            }
        }
        #endregion
    }

    public bool IsActive
    {
        get { return _isActiveM; }
    }

    /// <summary>
    /// Only sets the flag. The plane gets a cell on row 0 at the next SetCourseAtNewRadarSweep.
    /// </summary>
    public void Activate()
    {
        _isActiveM = true;
    }

    /// <summary>
    /// Clears both plane positions and hides the plane images. Shadow images are left for the trail
    /// logic to clear over the following sweeps.
    /// </summary>
    private void Deactivate()
    {
        _nextPositionM = null;
        _currentPositionM = null;
        _isActiveM = false;
        HideSilhouette(_nextSilhouetteM);
        HideSilhouette(_currentSilhouetteM);
    }

    /// <summary>
    /// Checks a flak battery impact/explosion impact on the current plane position.
    /// </summary>
    /// <returns><c>true</c> if flak hit the targeted airplane position; otherwise, <c>false</c>.</returns>
    public bool CheckImpact(SP_FlakBattery.FlakImpactStatus impact)
    {
        if (_currentPositionM != null)
        {
            // Only the current cell is tested, not a next cell already chosen.
            Vector2 diff = impact.RadarScopeGridCoords - _currentPositionM.RadarScopeGridCoords;
            int diffx = (0.0f < diff.x) ? (int)diff.x : (int)-diff.x;
            int diffy = (0.0f < diff.y) ? (int)diff.y : (int)-diff.y;

            // A hit needs both absolute offsets, truncated to int, to be below Radius, which is a
            // square test. With Radius 2, an impact at (5,10) hits a plane at (6,11), offsets 1
            // and 1, but misses one at (7,10), offset 2.
            if (impact.Radius > diffx && impact.Radius > diffy)
            {
                impact.Hit = true;
                Deactivate();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Hiding moves the image to NO_COORDS rather than disabling the object.
    /// </summary>
    private void HideSilhouette(GameObject silhouette)
    {
        PlaceSilhouette(silhouette, NO_COORDS);
    }

    /// <summary>
    /// Passes the local position and the image through GetPositionAtScreenCoordFullScreenParent
    /// before assigning it, then resets the scale to one.
    /// </summary>
    private void PlaceSilhouette(
        GameObject silhouette,
        Vector2 localPosition)
    {
        RectTransform rt = silhouette.GetComponent<RectTransform>();
        rt.localPosition = GetPositionAtScreenCoordFullScreenParent(
            new Vector3(
                localPosition.x,
                localPosition.y,
                0.0f),
            silhouette);
        rt.localScale = Vector3.one;
    }

    /// <summary>
    /// Both the committed cell and the chosen next cell count, so a cell picked this sweep is
    /// reported occupied before the sweep reaches it.
    /// </summary>
    public bool IsOccupyingRadarScopeGridCoords(Vector2 radarScopeGridCoords)
    {
        if ((_nextPositionM != null && _nextPositionM.RadarScopeGridCoords == radarScopeGridCoords) ||
            (_currentPositionM != null && _currentPositionM.RadarScopeGridCoords == radarScopeGridCoords))
        {
            return true;
        }

        return false;
    }
}
