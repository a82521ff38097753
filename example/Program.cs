// Starts the game: dotnet run --project example -- ARGS (see README.md).
return Scene.Run(args);
