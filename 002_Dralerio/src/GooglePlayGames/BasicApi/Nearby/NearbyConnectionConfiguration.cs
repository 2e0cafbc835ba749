namespace GooglePlayGames.BasicApi.Nearby {}
