/*
 * Manages one side of a battle as a list of unit views collected from its children. It answers
 * turn and stage questions by scanning those views, computes grid spawn positions, and drives the
 * selection-ring particle systems. The game controller view links the two teams: it supplies
 * playerTeam and enemyTeam, from which OtherTeam and IsPlayerTeam derive, as well as the shared
 * projectile count. Assigning teamModel subscribes to the model's selection events. Each event
 * resolves the model to a view and passes it to SetSelectedAllyUnit or SetSelectedEnemyUnit. Awake
 * has to run before any selection change, because it caches the ring positioning components those
 * setters use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BTeamView : MonoBehaviour {
    [HideInInspector]
    public BGameControllerView gameControllerView;

    public Transform spawn;
    public Transform offset;
    [HideInInspector]
    public List<BUnitView> units = new List<BUnitView>();

    public BUnitView selectedAllyUnit;
    public BUnitView selectedEnemyUnit;

    private Vector3 _spawnPos;
    /// <summary>
    /// Read lazily from the spawn transform. Vector3.zero means not yet read, so a spawn point at
    /// the origin, or assigning zero, makes every get read the transform again.
    /// </summary>
    public Vector3 SpawnPos
    {
        get
        {
            if (_spawnPos == Vector3.zero)
            {
                _spawnPos = spawn.transform.position;
            }

            return _spawnPos;
        }
        set
        {
            _spawnPos = value;
        }
    }


    public BParticleSystemEnabled selectedAllyParticleSystem;
    public BParticleSystemEnabled selectedEnemyParticleSystem;


    private BMatchPosition selectedAllyMatchPos;
    private BMatchPosition selectedEnemyMatchPos;

    /// <summary>
    /// True when every living unit is Idle. Dead units are ignored, and an empty list yields true.
    /// </summary>
    public bool AllUnitsInIdleState() {
        foreach (BUnitView unit in units) {
            if ((unit.IsAlive() && unit.state != BUnitState.Idle)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Calls DebugKill on every unit in the list, whether alive or not.
    /// </summary>
    public void KillTeam() {
        foreach (BUnitView unit in units) {
            unit.DebugKill();
        }
    }

    /// <summary>
    /// False while any unit, alive or dead, is playing a revive animation or waiting for its dead
    /// state so it can revive.
    /// </summary>
    public bool CanProcessSkill()
    {
        foreach (BUnitView unit in units)
        {
            if (unit.playingReviveAnimationCount != 0 || unit.waitingForDeadStateToRevive == true)
            {
                return false;
            }
        }
        return true;
    }


    [HideInInspector]
    private BTeamModel _teamModel;

    public BTeamModel teamModel
    {
        get
        {
            return _teamModel;
        }
        set
        {
            // Returning early for the same model keeps the handlers from being subscribed twice.
            if (_teamModel == value)
            {
                //This is the case if the team views are re-initialized
                return;
            }

            if (_teamModel != null) //Cleanup any listeners on the model
            {
                _teamModel.OnSelectedAllyUnitChanged -= new BTeamModel.SelectedUnitChangedHandler(_teamModel_OnSelectedAllyUnitChanged);
                _teamModel.OnSelectedEnemyUnitChanged -= new BTeamModel.SelectedUnitChangedHandler(_teamModel_OnSelectedEnemyUnitChanged);

            }
            _teamModel = value;
            _teamModel.OnSelectedAllyUnitChanged += new BTeamModel.SelectedUnitChangedHandler(_teamModel_OnSelectedAllyUnitChanged);
            _teamModel.OnSelectedEnemyUnitChanged += new BTeamModel.SelectedUnitChangedHandler(_teamModel_OnSelectedEnemyUnitChanged);
        }
    }




    /// <summary>
    /// Shows the back-row tutorial only when that tutorial is incomplete, the mode is Adventure,
    /// the adventure ID is above 1, and the chosen enemy is alive on a row above 0. The view lookup
    /// uses the other team's list, because enemy unit views belong to that team.
    /// </summary>
    private void _teamModel_OnSelectedEnemyUnitChanged(BUnitModel selectedEnemyUnit)
    {
        //show the back row tutorial if it is not complete
        if(Secure.PlayerProfile.Instance.IsTutorialStateCompleted( TutorialState.TapBackRowEnemyFirstTime  ) == false)
        {
            if (SessionData.Instance.gameMode == GameMode.Adventure)
            {
                int advID = SessionData.Instance.adventureID;
                if(advID > 1)
                {
                    if (selectedEnemyUnit != null && selectedEnemyUnit.row > 0) //Player targetted back row enemy
                    {
                        if (selectedEnemyUnit.IsAlive())
                        {
                            BNewTutorialManager.Instance.BackRowEnemyTappedTutorial();
                        }
                    }
                }



            }
        }


        this.SetSelectedEnemyUnit(this.OtherTeam.GetUnitView(selectedEnemyUnit));
    }

    /// <summary>
    /// The model is resolved among this team's own views; a model with no matching view gives null,
    /// which clears the ally selection.
    /// </summary>
    private void _teamModel_OnSelectedAllyUnitChanged(BUnitModel selectedAllyUnit)
    {
        this.SetSelectedAllyUnit(this.GetUnitView(selectedAllyUnit));
    }

    private int GetUnitCountOnColumn(int column)
    {
        return teamModel.GetUnitCountOnColumn(column);
    }

    /// <summary>
    /// Only living units are touched; the bars of dead units keep whatever visibility they had.
    /// </summary>
    public void SetHPBarsVisible(bool visible) {
        foreach (BUnitView unit in units) {
            if (unit.IsAlive()) {
                unit.hpBar.SetVisible(visible);
            }
        }
    }

    /// <summary>
    /// Shifts the column coordinate by half a step when exactly two adjacent columns are occupied.
    /// Columns 1 and 2 give -0.5, and columns 0 and 1 give +0.5. Every other pattern, including
    /// columns 0 and 2 alone, gives 0.
    /// </summary>
    private float GetYSpawnOffset() {
        bool thirdColumn = GetUnitCountOnColumn(2) > 0;
        bool secondColumn = GetUnitCountOnColumn(1) > 0;
        bool firstColumn = GetUnitCountOnColumn(0) > 0;

        if(firstColumn == false && secondColumn == true && thirdColumn == true) {
            return -0.5f;
        }
        if(firstColumn == true && secondColumn == true && thirdColumn == false) {
            return 0.5f;
        }
        return 0;
    }


    /// <summary>
    /// True once no visible unit is still in MovingToNextStage; hidden units are never waited for.
    /// </summary>
    public bool MoveToNextStageComplete()
    {
        foreach (BUnitView unit in units)
        {
            if (unit.state == BUnitState.MovingToNextStage && !unit.unitModel.hiddenUnit)
            {
                return false;
            }
        }
        return true;
    }



    /// <summary>
    /// The team counts as alive while any non-hidden unit is alive.
    /// </summary>
    public bool IsAlive()
    {
        foreach (BUnitView unit in units) {
            if(unit.IsAlive() && !unit.unitModel.hiddenUnit)
            {
                return true;
            }
        }
        return false;
    }

    
    /// <summary>
    /// Same idle scan as AllUnitsInIdleState, but it also waits for the controller's active
    /// projectile count to reach zero.
    /// </summary>
    public bool CanStartNextTurn()
    {
        if (this.gameControllerView.activeProjectileCount > 0)
        {
            return false;
        }
        foreach (BUnitView unit in units) {
            if ((unit.IsAlive() && unit.state != BUnitState.Idle)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Requires no active projectiles, no visible living unit on the other team, and every visible
    /// unit on this team to be either Idle or Dead.
    /// </summary>
    public bool CanMoveToTheNextStage()
    {
        //Cannot move to next stage if this team has any projectiles active
        if (this.gameControllerView.activeProjectileCount > 0)
            return false;

        if (OtherTeam.IsAlive())
            return false;

        foreach (BUnitView unit in units) {
            if (unit.unitModel.hiddenUnit == false) {
                if (unit.state != BUnitState.Idle && unit.state != BUnitState.Dead) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Counts living units but excludes summons; hidden units are still counted.
    /// </summary>
    public int GetAliveCount() {
        int counter = 0;
        foreach (BUnitView unit in units) {
            if (unit.IsAlive() && unit.unitModel.summoned == false) {
                counter++;
            }
        }
        return counter;
    }

    /// <summary>
    /// Counts every unit that is not alive, including summons and hidden units, so this count and
    /// GetAliveCount need not add up to the list size.
    /// </summary>
    public int GetDeadCount() {
        int counter = 0;
        foreach (BUnitView unit in units) {
            if (unit.IsAlive() == false) {
                counter++;
            }
        }
        return counter;
    }

    /// <summary>
    /// Adds one entry per non-summoned unit in list order, dead units included.
    /// </summary>
    public List<float> GetHealthPercents()
    {
        List<float> percents = new List<float>();

        foreach (BUnitView unit in units)
        {
            if(unit.unitModel.summoned == true)
            {
                continue;
            }
            float percent = unit.GetHPPerc();
            percents.Add(percent);
        }
        return percents;
    }
    

    private Vector3 _offsetPos;
    /// <summary>
    /// Spacing vector for one grid step, from the spawn marker to the offset marker, cached on
    /// first read. Zero means unread, so markers at the same position recompute it on every read.
    /// </summary>
    public Vector3 OffsetPos {
        get {
            if (_offsetPos == Vector3.zero) {
                _offsetPos = offset.transform.position - spawn.transform.position;
            }
            return _offsetPos;
        }
    }

    /// <summary>
    /// Maps a grid cell to world space. The row scales OffsetPos.x, while the column plus
    /// GetYSpawnOffset scales both OffsetPos.y and OffsetPos.z. Mirror index 1 adds half a step on
    /// x and y; index 2 adds half on x and subtracts half on y. Example: row 1, column 2, mirror 1,
    /// with only columns 0 and 1 occupied, gives x = 1.5 and y = 2 + 0.5 + 0.5 = 3, so the result
    /// is SpawnPos + (1.5·p.x, 3·p.y, 3·p.z + 0.02).
    /// </summary>
    public Vector3 GetSpawnPos(int iRow, int iCol, int mirrorImageIndex = 0) {
        float x = iRow;
        float y = iCol + GetYSpawnOffset();

        if (mirrorImageIndex == 1) {
            x += 0.5f;
            y += 0.5f;
        } else if(mirrorImageIndex == 2) {
            x += 0.5f;
            y -= 0.5f;
        }

        Vector3 p = OffsetPos;

        Vector3 v = SpawnPos;

        v.x += p.x * x;
        v.y += p.y * y ;
        v.z += p.z * y;

        // Uses the raw row index, not the mirror-shifted x, to push each row a little further
        // along z.
        v.z += iRow * 0.02f;


        return v;
    }

    /// <summary>
    /// Returns the first view whose model is this exact reference, or null if no view matches.
    /// </summary>
    public BUnitView GetUnitView(BUnitModel unit)
    {
        foreach (BUnitView unitView in units)
        {
            if (unitView.unitModel == unit)
            {
                return unitView;
            }
        }

        return null;
    }

    public List<BUnitView> GetLivingUnits() {
        List<BUnitView> views = new List<BUnitView>();
        foreach (BUnitView x in units) {
            if (x.IsAlive()) {
                views.Add(x);
            }
        }
        return views;
    }

    /// <summary>
    /// Returns the first unit on that cell, alive or dead, or null if there is none.
    /// </summary>
    public BUnitView GetUnit(int row, int col) {
        foreach (BUnitView unit in units) {
            if (unit.row == row && unit.column == col) {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Averages the positions of living units; with none alive it returns Vector3.zero.
    /// </summary>
    public Vector3 GetCenterPosition() {
        Vector3 total = Vector3.zero;
        int counter = 0;
        foreach (BUnitView unit in units) {
            if (unit.IsAlive()) {
                counter++;
                total += unit.transform.position;
            }
        }
        if(counter > 0) {
            return total / counter;
        } else {
            return total;
        }
    }

    /// <summary>
    /// True exactly when controlLeftSide equals IsPlayerTeam.
    /// </summary>
    public bool IsControlledTeam()
    {
        return (gameControllerView.controlLeftSide && IsPlayerTeam == true) || (gameControllerView.controlLeftSide == false && IsPlayerTeam == false);
    }

    /// <summary>
    /// Passing null hides the old ring and leaves no ring shown.
    /// </summary>
    public void SetSelectedAllyUnit(BUnitView allyUnit)
    {
        //Only highlight controlled team's units
        if (this.IsControlledTeam() == false)
            return;


        //Disable ring around old unit when unit is changed
        if (this.selectedAllyUnit != null && this.selectedAllyUnit != allyUnit)
        {
            this.selectedAllyParticleSystem.gameObject.SetActive(false);
            selectedAllyMatchPos.SetTarget(null);
        }
        //Only update when the team member changes
        if (this.selectedAllyUnit != allyUnit)
        {
            this.selectedAllyUnit = allyUnit;
            if (allyUnit != null)
            {
                selectedAllyMatchPos.SetTarget(selectedAllyUnit);
                // The ring is parked far away before being enabled, so it does not reappear at its
                // previous spot.
                this.selectedAllyParticleSystem.gameObject.transform.position = new Vector3(-999999, 0, 0);
                selectedAllyParticleSystem.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Mirrors SetSelectedAllyUnit for the enemy ring and is likewise ignored for the team that is
    /// not controlled.
    /// </summary>
    public void SetSelectedEnemyUnit(BUnitView enemyUnit)
    {
        if(this.IsControlledTeam() == false)
            return;
        
        //Disable the old unit when it is changed
        if (this.selectedEnemyUnit != null && this.selectedEnemyUnit != enemyUnit)
        {
            this.selectedEnemyParticleSystem.gameObject.SetActive(false);
            selectedEnemyMatchPos.SetTarget(null);
        }
        if (this.selectedEnemyUnit != enemyUnit)
        {
            this.selectedEnemyUnit = enemyUnit;
            if (enemyUnit != null)
            {
                selectedEnemyMatchPos.SetTarget(selectedEnemyUnit);
                this.selectedEnemyParticleSystem.gameObject.transform.position = new Vector3(-999999, 0, 0);
                selectedEnemyParticleSystem.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Caches each ring's BMatchPosition and adds the unit views from active children to the list.
    /// It then gives each unit a back-reference to this team.
    /// </summary>
    public void Awake() {

        this.selectedAllyMatchPos = this.selectedAllyParticleSystem.GetComponent<BMatchPosition>();
        this.selectedEnemyMatchPos = this.selectedEnemyParticleSystem.GetComponent<BMatchPosition>();
        units.AddRange(GetComponentsInChildren<BUnitView>());

        //Set team to each unit
        foreach (BUnitView unit in units) {
            unit.teamView = this;
        }
    }

    /// <summary>
    /// Returns whichever controller team this is not; a team that is not the controller's
    /// playerTeam gets playerTeam.
    /// </summary>
    public BTeamView OtherTeam
    {
        get
        {
            return this.gameControllerView.playerTeam == this ? this.gameControllerView.enemyTeam : this.gameControllerView.playerTeam;
        }
    }
    /// <summary>
    /// On the front row, picks the living, visible unit with the highest column; on equal columns
    /// the earlier unit in the list wins.
    /// </summary>
    public BUnitView GetFirstSelectUnit() {
        int rowIndex = GetFrontRowIndex();

        BUnitView firstUnit = null;

        foreach (BUnitView unit in this.units) {
            if (unit.IsAlive() && unit.unitModel.hiddenUnit == false && unit.row == rowIndex) {
                if (firstUnit == null || unit.column > firstUnit.column) {
                    firstUnit = unit;
                }
            }
        }
        return firstUnit;
    }


    /// <summary>
    /// Lowest row number among living, visible units, or int.MaxValue when there are none.
    /// </summary>
    public int GetFrontRowIndex() {
        int rowTotal = int.MaxValue;

        foreach (BUnitView unit in this.units) {
            if (unit.IsAlive() && !unit.unitModel.hiddenUnit) {
                rowTotal = Mathf.Min(rowTotal, unit.row);
            }
        }

        return rowTotal; 
    }


    public bool IsPlayerTeam
    {
        get
        {
            return this.gameControllerView.playerTeam == this;
        }
    }

    /// <summary>
    /// Fires the Victory trigger on each living unit whose type is not Defense.
    /// </summary>
    public void ShowVictory()
    {
        foreach (BUnitView unit in units)
        {
            if (unit.IsAlive() && unit.unitAsset.unitType != UnitType.Defense )
            {
                unit.animator.SetTrigger("Victory");
            }
        }
    }

    /// <summary>
    /// Sums UnitLevel over dead units that are not in the graveyard, skipping summons.
    /// </summary>
    public int GetTotalDefeatedDefenderLevels()
    {
        int total = 0;
        foreach (BUnitView unit in units)
        {
            if(unit.IsAlive() == false && unit.unitModel.inGraveyard == false )
            {
                if (unit.unitModel.summoned == false) //summons don't count in cash rewards
                {
                    total += unit.UnitLevel;
                }
            }
        }
        return total;
    }
}
