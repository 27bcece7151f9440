/*
 * Runs a falling-block merge puzzle on a 5-column by 7-row board whose row 0 is the bottom. Each
 * frame Update spawns a block above the top row when none is falling and no merge chain is
 * running, then moves the falling block down toward the lowest empty cell of its column. Pointer
 * input steers the block between columns while it moves slowly, and releasing the pointer makes it
 * fall fast. Once a block lands, Merge and the CheckAndShiftBlock coroutine call each other in a
 * loop, joining equal neighbours and closing gaps, until a pass finds nothing to merge. After
 * nearly every change to the board or score, the board and score are saved through playerManager
 * and events are sent on eventDispatcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Mmo;
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.api;


namespace Altalix { 
    public class AltalixGame {
        /// <summary>
        /// Creates a local EventDispatcher the first time it is read, if injection has not set one,
        /// so events can be sent without injection.
        /// </summary>
        [Inject]
        public IEventDispatcher eventDispatcher {
            get {
                if (_eventDispatcher == null) {
                    _eventDispatcher = new EventDispatcher();
                }
                return _eventDispatcher;
            }
            set { _eventDispatcher = value; }
        }
        private IEventDispatcher _eventDispatcher;

        /// <summary>
        /// Set from outside before Init, for example by DropGameManager. Only this class reads it.
        /// </summary>
        public BlockGenerator blockGenerator { private get; set; }

        public PlayerManager playerManager { private get; set; }
        /// <summary>
        /// Must be assigned before Init. It supplies the block parent and runs every coroutine in
        /// this class.
        /// </summary>
        public DropGameView gameView;
        GameObject blockGroup;
        BlockView shootingBlock;

        /// <summary>
        /// Cell centres in blockGroup local space come from these values: x = 118 * col - 236 and y
        /// = 118 * row - 413. Columns 0, 2 and 4 sit at -236, 0 and 236. Rows 0 and 6 sit at -413
        /// and 295, and the spawn row 7 sits at 413.
        /// </summary>
        private readonly float tableOriginOffsetX = -236;
        private readonly float tableOriginOffsetY = -413;
        private readonly float cellWidth = 118;
        private readonly float cellHeight = 118;
        private float spacingX = 0;
        private float spacingY = 0;

        /// <summary>
        /// Speeds are in local units per second, scaled by Time.deltaTime. A new block drops at 20
        /// while the player steers it, and at 2000 after the pointer is released.
        /// </summary>
        private float dropSpeed = 20f;
        private float dropSpeedRun = 2000;
        private readonly int colCount = 5;
        private readonly int rowCount = 7;
        private readonly int numMin = 1;
        /// <summary>
        /// Upper limit for a merged block's number; PlayMergeAnim clamps to it.
        /// </summary>
        private readonly int numMax = 21;
        /// <summary>
        /// Blocks that still need a merge check. New entries go to blocksNeedCheckNext, and each
        /// Merge pass first moves all of them into blocksNeedCheck. Blocks queued while a pass is
        /// running therefore wait for the next pass.
        /// </summary>
        private Queue<BlockView> blocksNeedCheckNext = new Queue<BlockView>();
        private Queue<BlockView> blocksNeedCheck = new Queue<BlockView>();
        private List<BlockView> blocksToMerge = new List<BlockView>();
        private readonly float _blockMergeDuration = 0.15f;

        /// <summary>
        /// Set when a block is spawned and cleared only when a merge chain ends without merges.
        /// This stops a second block from spawning in between.
        /// </summary>
        private bool isDoingAnimShoot;
        /// <summary>
        /// True from the moment a block lands until the merge chain settles. ShootBlock will not
        /// spawn while it is set.
        /// </summary>
        private bool isDoingAnimMerge;
        /// <summary>
        /// Column of the last successful steer. The next block spawns in this column, and -1 makes
        /// Shoot use column 2.
        /// </summary>
        private int currentPointerOnCol = -1;
        private bool readyShoot;
        private int flagShootAndNoMerge = -1;
        private int currentBlockNum = -1;
        private int nextBlockNum = -1;
        private readonly BlockTable blocks;
        /// <summary>
        /// Number of merge passes in the current chain. It shortens the pause in CheckAndShiftBlock
        /// and decides whether GamingAfterMerge is sent.
        /// </summary>
        private int sameTimeMerges;

        private DropGameState _gameState;
        public DropGameState gameState { get { return _gameState; } }
        public bool isDoingMerge { get { return isDoingAnimMerge; } }
        private long _score;
        public long score { get { return _score; } }
        private int highestNum;
        /// <summary>
        /// Counts unscaled seconds in every state except End, so Time.timeScale does not change it.
        /// </summary>
        private float gameDuration;
        public PropType currentPropType;
        int frameNum;

        public AltalixGame() {
            blocks = new BlockTable(colCount, rowCount);
        }

        /// <summary>
        /// Leaves the state at None without sending GameStateChanged. UpdateNextBlockNum runs
        /// before Restore so that the first spawned block has a drawn number rather than -1.
        /// </summary>
        public void Init() {
            blockGroup = gameView.blockGroup;
            ResetGame();
            UpdateNextBlockNum();
            Restore();
        }

        /// <summary>
        /// Rebuilds the board from the player's saved blocks and score. The saved current and next
        /// block numbers are not read here.
        /// </summary>
        void Restore() {
            var savedData = playerManager.me.currentGameData;
            if (savedData?.blocks != null) {
                foreach (var bData in savedData.blocks) {
                    BlockView blk = CreateNewBlockView();
                    blk.localPosition = GetBlockPos(bData.col, bData.row);
                    blk.num = bData.num;
                    blk.state = BlockState.AtTarget;
                    SetBlock(bData.col, bData.row, blk);
                    // Each restored block is queued, so any equal neighbours in the saved board
                    // merge once the coroutine below runs.
                    CheckConditionAndEnqueueBlock(blk);
                }
                // Started once after every block is placed. After its delay it closes gaps and
                // then starts the merge loop.
                gameView.StartCoroutine(CheckAndShiftBlock());
                SetScore(savedData.score);
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            Debug.Log($"OnPointerDown {eventData.position}");
            MoveShootingBlockByInput();
        }

        /// <summary>
        /// Releasing the pointer over a board column drops the block fast. The column is read from
        /// Input.mousePosition, not from eventData.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData) {
            Debug.Log($"OnPointerUp {eventData.position}");
            if (_gameState != DropGameState.Playing)
            {
                return;
            }
            if (GetColByTouchPos() == -1)
            {
                return;
            }
            if (shootingBlock) {
                // Running makes IsWalking false, so MoveShootingBlockByInput stops steering this
                // block.
                shootingBlock.state = BlockState.Running;
                shootingBlock.dropSpeed = dropSpeedRun;
                // The landing cell is copied into the block's data before the event sends it out.
                shootingBlock.data.col = shootingBlock.targetCol;
                shootingBlock.data.row = shootingBlock.targetRow;
                eventDispatcher.Dispatch(AltalixEventType.GamingShootingBlockRunning, shootingBlock.data);
            }
        }

        /// <summary>
        /// Steers only when the pointer enters a different column. Moving outside the board gives
        /// -1, which differs from any real column, so it still reaches MoveShootingBlockByInput,
        /// and that method ignores -1.
        /// </summary>
        public void OnDrag(PointerEventData eventData) {
            Debug.Log($"OnDrag {eventData.position}");
            var col = GetColByTouchPos();
            if (col == currentPointerOnCol) {
                return;
            }
            MoveShootingBlockByInput();
        }

        /// <summary>
        /// Merges and removals change column heights, so the falling block's target row and
        /// position are recomputed here. A column that has filled keeps the old target.
        /// </summary>
        void OnGamingTableBlockChanged() {
            if (shootingBlock) {
                var targetRow = GetHighestRowToShoot(shootingBlock.targetCol);
                if (targetRow != -1) {
                    shootingBlock.targetRow = targetRow;
                    shootingBlock.targetPosition = GetBlockPos(shootingBlock.targetCol, targetRow);
                }
            }
            eventDispatcher.Dispatch(AltalixEventType.GamingTableBlockChanged);
        }

        /// <summary>
        /// Handles hammer props while the state is PrepareToRemove; clicks in any other state do
        /// nothing.
        /// </summary>
        private void OnBlockViewClick(BlockView block) {
            Debug.Log($"PrepareToRemove Click {block}");
            if (gameState == DropGameState.PrepareToRemove) {
                if (currentPropType == PropType.MinimumHammer) {
                    // MinimumHammer ignores which block was clicked and removes every block
                    // carrying the table's lowest number. For example, on a board holding 2, 2 and
                    // 5, both 2s are removed.
                    var minNum = GetTableMinBlockNum();
                    if (minNum != -1) {
                        RemoveAllBlocksWithValue(minNum);
                    }
                    playerManager.CostProp(currentPropType);
                    // Going back to Playing resets currentPropType to Null, so each prop takes
                    // effect once. The coroutine then closes the gaps left behind and merges
                    // again.
                    SetState(DropGameState.Playing);
                    gameView.StartCoroutine(CheckAndShiftBlock());
                }
                else if (block.state == BlockState.AtTarget && currentPropType == PropType.CustomHammer) {
                    var col = (int)(GetCoorByBlock(block).x);
                    var row = (int)(GetCoorByBlock(block).y);
                    if (col == -1 || row == -1) {
                        return;
                    }
                    RemoveBlock(col, row).DoAnimDestroy();
                    playerManager.CostProp(currentPropType);
                    SetState(DropGameState.Playing);
                    gameView.StartCoroutine(CheckAndShiftBlock());
                }
            }

        }

        public void Update() {
            frameNum++;
            if (_gameState != DropGameState.End) {
                gameDuration += Time.unscaledDeltaTime;
            }
            // Spawning runs before moving, so a block spawned this frame takes its first step in
            // the same frame.
            ShootBlock();
            MoveDownShootingBlock();
        }

        public bool isPlaying {
            get { return _gameState == DropGameState.Playing; }
        }

        public void PrepareToRemove() {
            SetState(DropGameState.PrepareToRemove);
        }

        public void Pause() {
            SetState(DropGameState.TouchToPlay);
        }

        public void Resume() {
            SetState(DropGameState.Playing);
        }

        public void NextMission() {
            Restart();
        }

        /// <summary>
        /// Setting the current state again does nothing and sends no GameStateChanged event.
        /// </summary>
        private void SetState(DropGameState toState) {
            if (toState == _gameState) {
                return;
            }

            this._gameState = toState;
            switch (this._gameState) {
                case DropGameState.TouchToPlay:
                    break;
                case DropGameState.Playing:
                    currentPropType = PropType.Null;
                    break;
                case DropGameState.PrepareToEnd:
                    break;
                case DropGameState.End:
                    break;
            }
            eventDispatcher.Dispatch(AltalixEventType.GameStateChanged);
        }

        /// <summary>
        /// Clears rows 3 to 6 in every column, keeping rows 0 to 2. blocks.Remove bypasses
        /// RemoveBlock, so no GamingBlockRemoved events fire; the board is saved once at the end.
        /// </summary>
        public void Revive() {
            int removeRow = 4;
            for (var c = 0; c < colCount; c++) {
                for (var r = rowCount - removeRow; r < rowCount; r++) {
                    var blk = blocks.Remove(c, r);
                    if (blk != null) {
                        blk.DoAnimDestroy();
                    }
                }
            }
            SetState(DropGameState.TouchToPlay);
            UpdateGameData();
        }

        /// <summary>
        /// Clears the board and the score, draws a new next number and waits in TouchToPlay.
        /// Because the score event and save run after the reset, listeners and the save both see a
        /// score of 0.
        /// </summary>
        public void Restart() {
            ResetGame();
            UpdateNextBlockNum();
            SetState(DropGameState.TouchToPlay);
            eventDispatcher.Dispatch(AltalixEventType.GamingScoreChanged, _score);
            UpdateGameData();
        }

        void ResetGame() {
            // Written straight to the field, so no event is sent. The caller then chooses the next
            // state.
            _gameState = DropGameState.None;
            for (var c = 0; c < colCount; c++) {
                for (var r = 0; r < rowCount; r++) {
                    var block = blocks[c, r];
                    if (block) {
                        // Destroys each board block's GameObject and empties its cell. The falling
                        // block is detached and destroyed too, since it is not in the table.
                        GameObject.Destroy(blocks[c, r].gameObject);
                    }
                    blocks[c, r] = null;
                }
            }

            if (shootingBlock) {
                shootingBlock.transform.SetParent(null);
                GameObject.Destroy(shootingBlock.gameObject);
            }
            shootingBlock = null;
            blockGenerator.OnReset();
            _score = 0;
            highestNum = 0;
            sameTimeMerges = 0;
            flagShootAndNoMerge = -1;
            gameDuration = 0;
            isDoingAnimShoot = false;
        }

        /// <summary>
        /// Tells the generator the highest number on the board; the block about to land is not
        /// counted yet. It then moves next into current and draws a new next number, which it
        /// announces.
        /// </summary>
        private void UpdateNextBlockNum() {
            highestNum = 0;
            blocks.ForEachBlocks(
                (view) => { highestNum = Mathf.Max(highestNum, view.num); }
                );
            blockGenerator.highestNum = highestNum;
            this.currentBlockNum = this.nextBlockNum;
            this.nextBlockNum = blockGenerator.NextNum();
            eventDispatcher.Dispatch(AltalixEventType.GamingNextBlockUpdated, nextBlockNum);
        }

        /// <summary>
        /// Spawns the next block above the chosen column. The board is checked for a full top row
        /// first, so a full board ends the game instead of spawning.
        /// </summary>
        void Shoot(int col) {

            if (isDoingAnimShoot) {
                return;
            }
            if (CheckEndGame()) {
                Die();
                return;
            }

            // Any column outside 0 to 4, including -1 before any steering, falls back to the
            // middle column 2.
            if (col < 0 || col > colCount - 1) {
                col = 2;
            }
            isDoingAnimShoot = true;
            readyShoot = false;
            int bNum = this.nextBlockNum;
            this.currentBlockNum = bNum;
            UpdateNextBlockNum();
            // Row 7 is one row above the board, so the block starts out of the grid at y = 413.
            var startPosition = GetBlockPos(col, rowCount);

            // Gives the lowest empty row of the column. The same value is computed again for the
            // target position.
            int nextRow = GetHighestRowToShoot(col);
            var newBlock = CreateNewBlockView();
            newBlock.num = bNum;
            newBlock.targetCol = col;
            newBlock.targetRow = nextRow;
            var nextPosition = GetBlockPos(col, GetHighestRowToShoot(col));
            newBlock.targetPosition = nextPosition;
            newBlock.localPosition = startPosition;
            newBlock.dropSpeed = dropSpeed;
            newBlock.state = BlockState.Walking;
            shootingBlock = newBlock;
        }

        /// <summary>
        /// Makes a block under blockGroup. Its pointer events go to the same handlers as the board,
        /// so touching a block steers or drops the falling block the same way touching empty board
        /// does. Its click goes to the hammer logic.
        /// </summary>
        BlockView CreateNewBlockView() {
            GameObject block = GameObject.Instantiate(MonoSingleton<AltalixSetting>.instance.blockPrefab, blockGroup.transform);
            var view = block.GetComponent<BlockView>();
            view.triggerListener.onClick = (go) => {
                OnBlockViewClick(view);
            };
            view.triggerListener.onDown = (go, data) => { OnPointerDown(data); };
            view.triggerListener.onUp = (go, data) => { OnPointerUp(data); };
            view.triggerListener.onDrag = (go, data) => { OnDrag(data); };
            return view;
        }

        /// <summary>
        /// Steers the falling block into the pointer's column while it is in the slow Walking
        /// phase.
        /// </summary>
        void MoveShootingBlockByInput() {
            if (_gameState != DropGameState.Playing) {
                return;
            }

            if (shootingBlock) {
                if (!shootingBlock.IsWalking)
                {
                    return;
                }
                var col = GetColByTouchPos();
                var targetCol = shootingBlock.targetCol;
                if (col == -1 || col == targetCol) {
                    return;
                }
                if (!CanMoveLeftOrRight(shootingBlock, col)) {
                    return;
                }
                var row = GetHighestRowToShoot(col);
                // A full column, or one whose lowest empty cell is above the block's current
                // height, is rejected, so the block never moves sideways into a stack.
                if (row == -1 || GetBlockY(row) > shootingBlock.localPosition.y) {
                    return;
                }
                shootingBlock.targetCol = col;
                shootingBlock.targetRow = row;
                shootingBlock.targetPosition = GetBlockPos(col, row);
                // Only x snaps to the new column. The block keeps its height and keeps falling
                // from there.
                shootingBlock.localPosition = new Vector2(GetBlockX(col), shootingBlock.localPosition.y);
                // Remembered so that later blocks spawn in this column.
                currentPointerOnCol = col;
            }
        }

        /// <summary>
        /// Walks from the block's current column toward the target, checking that column and each
        /// one in between. The target column itself is not checked here. If any checked column's
        /// lowest empty cell is above the block, the side move is refused.
        /// </summary>
        bool CanMoveLeftOrRight(BlockView block, int targetCol) {
            var oldCol = shootingBlock.targetCol;
            var direction = targetCol > oldCol ? 1 : -1;
            var checkingCol = oldCol;
            for (var i = 0; i < Mathf.Abs(oldCol - targetCol); i++) {
                var checkingRow = GetHighestRowToShoot(checkingCol);
                if (this.GetBlockY(checkingRow) > block.localPosition.y) {
                    return false;
                }
                checkingCol += direction;
            }
            return true;
        }


        private int GetBlockRowByPos(Vector3 localPos) {
            for (int r = 0; r < rowCount; r++) {
                if (GetBlockY(r) - 60 <= localPos.x && localPos.x < GetBlockY(r) + 60) {
                    return r;
                }
            }
            return -1;
        }

        private Vector2 GetBlockPos(int col, int row) {
            return new Vector2(GetBlockX(col), GetBlockY(row));
        }

        private int GetBlockPosByTouchPos() {
            Vector3 mousePosition = Input.mousePosition;
            Camera.main.ScreenToWorldPoint(mousePosition);
            Vector2 localMousePosition;
            var inRect = RectTransformUtility.ScreenPointToLocalPointInRectangle(blockGroup.GetComponent<RectTransform>(), mousePosition, Camera.main, out localMousePosition);
            if (!inRect) {
                return -1;
            }
            for (int c = 0; c < colCount; c++) {
                if (GetBlockX(c) - 59 <= localMousePosition.x && localMousePosition.x < GetBlockX(c) + 59) {
                    return c;
                }
            }
            return -1;
        }

        /// <summary>
        /// Converts the pointer to blockGroup local space and finds the column whose 120-wide band
        /// contains it. For example, x = -200 falls in [-296, -176) and gives column 0. A pointer
        /// outside blockGroup's rectangle gives -1.
        /// </summary>
        private int GetColByTouchPos() {
            Vector3 mousePosition = Input.mousePosition;
            var worldMP = Camera.main.ScreenToWorldPoint(mousePosition);
            var screenMP = RectTransformUtility.WorldToScreenPoint(Camera.main, worldMP);
            // A Screen Space Overlay canvas needs a null camera for the conversion below. Other
            // render modes use Camera.main.
            var camera = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>().renderMode == RenderMode.ScreenSpaceOverlay ? null : Camera.main;
            var inRect = RectTransformUtility.ScreenPointToLocalPointInRectangle(blockGroup.GetComponent<RectTransform>(), mousePosition, camera, out var localMousePosition);

            if (!inRect) {
                return -1;
            }

            for (int c = 0; c < colCount; c++) {
                if (GetBlockX(c) - 60 <= localMousePosition.x && localMousePosition.x < GetBlockX(c) + 60) {
                    return c;
                }
            }
            return -1;
        }

        private float GetBlockX(int col) {
            return cellWidth * col + spacingX * col + tableOriginOffsetX;
        }

        private float GetBlockY(int row) {
            return cellHeight * row + spacingY * row + tableOriginOffsetY;
        }

        void ProgressInput() {
            if (Input.GetMouseButtonDown(0)) {
                var colOfCursor = GetColByTouchPos();
                Debug.Log($"ProgressInput Mouse {colOfCursor}");
            }
            if (Input.touchCount > 0) {
                Touch t = Input.GetTouch(0);
                Debug.Log($"ProgressInput Touch {t.position}");
            }
        }

        /// <summary>
        /// Spawning waits until no block is falling and no merge chain is active, and the state
        /// must be Playing.
        /// </summary>
        void ShootBlock() {
            if (_gameState == DropGameState.Playing && shootingBlock == null && !isDoingAnimMerge) {
                Shoot(currentPointerOnCol);
            }
        }

        /// <summary>
        /// Moves the falling block down by speed times deltaTime and clamps it at the target, so it
        /// never passes its cell. Landing is handled on the frame after it reaches the target.
        /// </summary>
        void MoveDownShootingBlock() {
            if (_gameState != DropGameState.Playing) {
                return;
            }

            if (shootingBlock) {
                if (shootingBlock.atTargetPos) {
                    OnBlockMoveDownFinish();
                    return;
                }
                var tempPosition = shootingBlock.localPosition + shootingBlock.dropSpeed * Time.deltaTime * Vector2.down;
                // Without this clamp, a fast drop of 2000 units per second could move past the
                // target between frames.
                if (tempPosition.y < shootingBlock.targetPosition.y) {
                    tempPosition = shootingBlock.targetPosition;
                }
                shootingBlock.localPosition = tempPosition;
            }
        }

        /// <summary>
        /// The landed block is taken out of shootingBlock before SetBlock. Otherwise
        /// OnGamingTableBlockChanged would change its target after it is already in the table.
        /// </summary>
        void OnBlockMoveDownFinish() {
            Debug.Log($"Block at target pos {shootingBlock.targetCol}, {shootingBlock.targetRow}");
            AudioPlayer.Instance.PlayEffect(R.audios.block);
            var blk = shootingBlock;
            shootingBlock = null;
            SetBlock(blk.targetCol, blk.targetRow, blk);
            blk.OnFinishShoot();
            // Set before Merge so no new block spawns during the merge chain, including its
            // delays.
            isDoingAnimMerge = true;
            CheckConditionAndEnqueueBlock(blk);
            Merge();
        }

        /// <summary>
        /// Skips a block that is already queued, so a block queued more than once is checked once
        /// per pass.
        /// </summary>
        void CheckConditionAndEnqueueBlock(BlockView block) {
            if (!blocksNeedCheckNext.Contains(block)) {
                blocksNeedCheckNext.Enqueue(block);
            }
        }

        void StartMerge() {
        }

        /// <summary>
        /// One merge pass. It picks blocks with equal neighbours, merges each one, and schedules
        /// gap closing, which calls Merge again. A pass that finds nothing ends the chain: it sends
        /// the after-merge event, checks for game over, clears the flags and saves.
        /// </summary>
        void Merge() {
            while (blocksNeedCheckNext.Count > 0) {
                blocksNeedCheck.Enqueue(blocksNeedCheckNext.Dequeue());
            }
            while (blocksNeedCheck.Count > 0) {
                var blkForCheck = blocksNeedCheck.Dequeue();
                // If a neighbour has more equal neighbours than the checked block, that neighbour
                // is added as a merge centre too. Only the first such neighbour is added.
                var connectedCoors = SameNumOfBlock(blkForCheck);
                if (connectedCoors.Count > 0) {
                    foreach (var coor in connectedCoors) {
                        var count = SameNumOfBlock(blocks[(int)coor.x, (int)coor.y]).Count;
                        if (count <= connectedCoors.Count) {
                            continue;
                        }
                        if (blocksToMerge.Contains(blocks[(int)coor.x, (int)coor.y])) {
                            break;
                        }
                        blocksToMerge.Add(blocks[(int)coor.x, (int)coor.y]);
                        break;
                    }
                    // The checked block is always a merge centre when it has any equal neighbour.
                    if (!blocksToMerge.Contains(blkForCheck)) {
                        blocksToMerge.Add(blkForCheck);
                    }
                }
            }
            if (blocksToMerge.Count > 0) {
                var coors = new List<Vector2>();
                foreach (var item in blocksToMerge) {
                    coors.Add(GetCoorByBlock(item));
                }
                Debug.Log($"blocksToMerge: {ObjectUtils.NullSafeToString(coors, true)}");
                // Each centre's merge removes its neighbours before the next centre is handled. A
                // centre already absorbed by an earlier one then has no coordinates, finds no
                // neighbours, and is skipped.
                for (int i = 0; i < blocksToMerge.Count; i++) {
                    CheckSameNumberAndMerge(blocksToMerge[i]);
                }
                // The coroutine's 0.3 s wait lets the merge animations finish before gaps close
                // and the next pass starts.
                gameView.StartCoroutine(CheckAndShiftBlock());
                blocksToMerge.Clear();
                sameTimeMerges++;
                AudioPlayer.Instance.PlayEffect(R.audios.merge);
            }
            else {
                // GamingAfterMerge is sent only for chains that merged at least once during
                // Playing.
                if (gameState == DropGameState.Playing
                    && sameTimeMerges > 0) {
                    AfterPlayingMerge();
                }
                if (CheckEndGame()) {
                    Die();
                }
                isDoingAnimMerge = false;
                isDoingAnimShoot = false;
                sameTimeMerges = 0;
                UpdateGameData();
            }
        }

        void AfterPlayingMerge() {
            _eventDispatcher.Dispatch(AltalixEventType.GamingAfterMerge);
        }

        /// <summary>
        /// Destroys every block on the board that has the given number. Returns false if none had
        /// it. For -1, meaning an empty board, it returns to Playing and starts a merge pass
        /// instead.
        /// </summary>
        bool RemoveAllBlocksWithValue(int value) {
            if (value == -1) {
                SetState(DropGameState.Playing);
                Merge();
                return false;
            }
            bool isRemoved = false;
            for (int c = 0; c < colCount; c++) {
                for (int r = 0; r < rowCount; r++) {
                    if (blocks[c, r] != null && blocks[c, r].num == value) {
                        blocks[c, r].DoAnimDestroy();
                        RemoveBlock(c, r);
                        isRemoved = true;
                    }
                }
            }
            return isRemoved;
        }

        /// <summary>
        /// The game is over as soon as any column holds a block in its top row, row 6.
        /// </summary>
        bool CheckEndGame() {
            for (int i = 0; i < colCount; i++) {
                if (blocks[i, rowCount - 1] != null) {
                    return true;
                }
            }
            return false;
        }

        void Die() {
            SetState(DropGameState.End);
            Debug.Log("Game End");
        }

        /// <summary>
        /// Waits 0.3 s, moves blocks down until no block has an empty cell under it, then waits
        /// briefly and starts the next Merge pass.
        /// </summary>
        IEnumerator CheckAndShiftBlock(bool skipMerge = false) {
            yield return new WaitForSeconds(0.3f);
            bool hasShifted = false;
            // Each sweep goes upward, so a stack slides down one row per sweep. Sweeps repeat
            // until IsNeedToShift finds no gaps. Every moved block is queued for a merge check in
            // its new cell.
            while (IsNeedToShift()) {
                for (int col = 0; col < colCount; col++) {
                    for (int row = 1; row < rowCount; row++) {
                        if (blocks[col, row] != null && blocks[col, row - 1] == null) {
                            // Any running tween on the block is killed first, so the last tween
                            // sent carries it to its final cell.
                            blocks[col, row].DOKill();
                            blocks[col, row].rectTransform.DOAnchorPos(GetBlockPos(col, row - 1), _blockMergeDuration);
                            blocks[col, row - 1] = blocks[col, row];
                            blocks[col, row] = null;
                            CheckConditionAndEnqueueBlock(blocks[col, row - 1]);
                            hasShifted = true;
                        }
                    }
                }
            }

            if (hasShifted) {
                OnGamingTableBlockChanged();
                // Slightly longer than the 0.15 s slide, so the moves finish before Merge looks at
                // the board.
                yield return new WaitForSeconds(0.16f);
            }
            else {
                var animTime = 0.01f;
                // The wait shrinks as the chain grows: 0.05 s after one pass, 0.03 s after three,
                // and never below 0.01 s.
                var time = (6 - sameTimeMerges) * animTime;
                if (time < animTime) {
                    time = animTime;
                }
                yield return new WaitForSeconds(time);
            }

            if (!skipMerge)
                Merge();
        }

        bool IsNeedToShift() {
            for (int col = 0; col < colCount; col++) {
                for (int row = 1; row < rowCount; row++) {
                    if (blocks[col, row] != null && blocks[col, row - 1] == null) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the coordinates of left, right, upper and lower neighbours with the same number,
        /// skipping coin blocks. A block that is not on the board, such as one already removed,
        /// gives an empty list.
        /// </summary>
        public List<Vector2> SameNumOfBlock(BlockView block) {
            List<Vector2> list = new List<Vector2>();
            long myNum = block.num;
            int col = (int)GetCoorByBlock(block).x;
            int row = (int)GetCoorByBlock(block).y;
            if (col == -1 || row == -1) {
                return list;
            }
            var hasAdjacent = false;
            if (col > 0 && blocks[col - 1, row] != null && !blocks[col - 1, row].isCoin && blocks[col - 1, row].num == myNum) {
                hasAdjacent = true;
                list.Add(new Vector2(col - 1, row));
            }
            if (col < 4 && blocks[col + 1, row] != null && !blocks[col + 1, row].isCoin && blocks[col + 1, row].num == myNum) {
                hasAdjacent = true;
                list.Add(new Vector2(col + 1, row));
            }
            if (row < rowCount - 1 && blocks[col, row + 1] != null && !blocks[col, row + 1].isCoin && blocks[col, row + 1].num == myNum) {
                list.Add(new Vector2(col, row + 1));
            }
            if (row > 0 && blocks[col, row - 1] != null && !blocks[col, row - 1].isCoin && blocks[col, row - 1].num == myNum) {
                if (hasAdjacent) {
                    list.Add(new Vector2(col, row - 1));
                }
                else {
                    list.Add(new Vector2(col, row - 1));
                }
            }
            return list;
        }

        void CheckSameNumberAndMerge(BlockView block) {
            var sameBlockCoors = SameNumOfBlock(block);
            if (sameBlockCoors.Count > 0) {
                gameView.StartCoroutine(PlayMergeAnim(block, sameBlockCoors));
                // The merged block is queued again, so after its number rises it is checked
                // against its new neighbours.
                CheckConditionAndEnqueueBlock(block);
            }
        }

        /// <summary>
        /// Everything before the first yield runs at once, inside Merge. That part removes the
        /// neighbours from the table, tweens them onto the centre and then destroys them, and adds
        /// the score. The new number is set 0.2 s later.
        /// </summary>
        IEnumerator PlayMergeAnim(BlockView block, List<Vector2> sameBlockCoors) {
            flagShootAndNoMerge = 1;
            int num = block.num;
            var afterNum = num + 2;
            for (int i = 0; i < sameBlockCoors.Count; i++) {
                int col = (int)sameBlockCoors[i].x;
                int row = (int)sameBlockCoors[i].y;
                block.OnStartMerge(sameBlockCoors.Count);
                var otherBlock = RemoveBlock(col, row);
                otherBlock.transform.DOMove(block.transform.position, 0.2f).OnComplete(() => {
                    Object.Destroy(otherBlock.gameObject);
                });
            }
            num = block.num;
            // The number rises by one per absorbed neighbour and is capped at 21. For example, a 4
            // joining two neighbours becomes 6.
            afterNum = num + sameBlockCoors.Count;
            if (afterNum > numMax) {
                afterNum = numMax;
            }
            block.DoAnimSetNumberWithoutActuallySetNumber(afterNum);
            AddScore(num, sameBlockCoors.Count);
            yield return new WaitForSeconds(0.1f);
            block.transform.DOScale(1.2f, 0.1f);
            yield return new WaitForSeconds(0.1f);
            block.transform.DOScale(1f, 0.1f);
            // The new number is stored 0.2 s in, before CheckAndShiftBlock's 0.3 s wait ends. The
            // next pass therefore compares the updated number.
            block.SetNumberAfterMerge(afterNum);
            OnGamingTableBlockChanged();
        }


        /// <summary>
        /// Saves the score, the current and next numbers, and each occupied cell, bottom row first.
        /// It is called after every add, removal and score change, not only at the end of a turn.
        /// </summary>
        void UpdateGameData() {
            var data = new GameData();
            data.score = _score;
            data.currentBlockNum = currentBlockNum;
            data.nextBlockNum = nextBlockNum;
            var blocks = new List<BlockData>();
            for (int r = 0; r < rowCount; r++) {
                for (int c = 0; c < colCount; c++) {
                    var block = this.blocks[c, r];
                    if (block != null) {
                        blocks.Add(new BlockData {
                            num = block.num,
                            col = c,
                            row = r,
                        });
                    }
                }
            }
            data.blocks = blocks;
            playerManager.UpdateGameData(data);
        }

        /// <summary>
        /// Adds 2 to the power of (number + neighbours absorbed). For example, a 3 joining two
        /// neighbours adds 2^5 = 32. Experience grows by the neighbour count.
        /// </summary>
        void AddScore(int blockNum, int sameBlockCount) {
            long baseScore = (long)Mathf.Pow(2, blockNum + sameBlockCount);
            _score += baseScore;
            eventDispatcher.Dispatch(AltalixEventType.GamingScoreChanged, _score);
            playerManager.AddExp(sameBlockCount);
            UpdateGameData();
        }

        void SetScore(long value) {
            _score = value;
            eventDispatcher.Dispatch(AltalixEventType.GamingScoreChanged, _score);
        }

        /// <summary>
        /// Linear search of the table. Gives (-1, -1) for a block not in it, such as the falling
        /// block.
        /// </summary>
        Vector2 GetCoorByBlock(BlockView block) {
            for (int r = 0; r < rowCount; r++) {
                for (int c = 0; c < colCount; c++) {
                    if (blocks[c, r] == block) {
                        return new Vector2(c, r);
                    }
                }
            }
            return new Vector2(-1, -1);
        }

        /// <summary>
        /// Returns the lowest empty row of the column, counting up from row 0. Returns -1 for a
        /// full column or for column -1.
        /// </summary>
        private int GetHighestRowToShoot(int col) {
            if (col == -1) {
                return -1;
            }
            for (int r = 0; r < rowCount; r++) {
                var b = blocks[col, r];
                if (b == null) {
                    return r;
                }
            }
            return -1;
        }

        /// <summary>
        /// Placing a block also moves the falling block's target up if it shared the column, and
        /// saves the board.
        /// </summary>
        void SetBlock(int col, int row, BlockView block) {
            blocks[col, row] = block;
            eventDispatcher.Dispatch(AltalixEventType.GamingBlockAdded);
            OnGamingTableBlockChanged();
            UpdateGameData();
        }

        /// <summary>
        /// Events and retargeting happen only when a block was really there. The save runs either
        /// way.
        /// </summary>
        BlockView RemoveBlock(int col, int row) {
            var block = blocks.Remove(col, row);
            if (block != null) {
                eventDispatcher.Dispatch(AltalixEventType.GamingBlockRemoved, block);
                OnGamingTableBlockChanged();
            }
            UpdateGameData();
            return block;
        }


        public delegate void BlockCallback(BlockView item, int col, int row);

        public int GetTableBlockCount() {
            int count = 0;
            blocks.ForEachBlocks((item) => { count += 1; });
            return count;
        }

        /// <summary>
        /// Returns -1 for an empty board. RemoveAllBlocksWithValue treats that value as nothing to
        /// remove.
        /// </summary>
        public int GetTableMinBlockNum() {
            int min = -1;
            blocks.ForEachBlocks(
                (item) => {
                    if (min == -1) {
                        min = item.num;
                    }
                    min = Mathf.Min(min, item.num);
                });
            return min;
        }

        /// <summary>
        /// Fills column 2 upward from its lowest empty row, each block one more than the block
        /// below it. On an empty column that gives 2 through 8. Equal neighbours are never made, so
        /// nothing merges, and the full top row makes the next Shoot end the game.
        /// </summary>
        public void TestDie() {
            int col =  2;
            
            for (int row = 0; row < rowCount; row++) {
                if (blocks[col, row] == null) {
                    var block = GameObject.Instantiate(MonoSingleton<AltalixSetting>.instance.blockPrefab, blockGroup.transform).GetComponent<BlockView>();
                    var bNum = 1;
                    if (row > 0) {
                        bNum = blocks[col, row - 1].num;
                    }
                    var pos = GetBlockPos(col, row);
                    block.num = bNum + 1;
                    block.targetCol = col;
                    block.targetRow = row;
                    block.targetPosition = pos;
                    block.GetComponent<RectTransform>().anchoredPosition = pos;
                    block.dropSpeed = dropSpeed;
                    block.state = BlockState.AtTarget;
                    SetBlock(col, row, block);
                }
            }
        }
    }
}
