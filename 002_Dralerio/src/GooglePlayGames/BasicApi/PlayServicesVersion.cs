namespace GooglePlayGames.BasicApi {}
