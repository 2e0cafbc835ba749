namespace GooglePlayGames.BasicApi.Events {}
