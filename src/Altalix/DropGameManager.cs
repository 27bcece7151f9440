using System.Linq;

namespace Altalix {
	public class DropGameManager {
		private AltalixGame _firstGame;
		public AltalixGame firstGame;
		[Inject] public GameDefManager gameDefManager { get; set; }

		[Inject] public PlayerManager playerManager { get; set; }

		/// <summary>
		/// Runs after injection, so gameDefManager and playerManager are set; gameView must still
		/// be assigned before AltalixGame.Init.
		/// </summary>
		[PostConstruct]
		public void Initialize() {
			var game = new AltalixGame();
			var blockGenerator = new BlockGenerator();
			blockGenerator.ruleDefs = gameDefManager.blockGenRules.ToArray();
			game.blockGenerator = blockGenerator;
			game.playerManager = playerManager;
			this.firstGame = game;
		}

	}
}
