using System;

// Loads the track with the KEY=VALUE arguments saved to PlayerPrefs, then plays the typed commands
Track.Start (args);
Console.WriteLine (Track.Screen ());
for (string line; (line = Console.ReadLine ()) != null;) {
	if (line.Trim () == "") continue;
	try {
		Track.Do (line);
		Console.WriteLine (Track.Screen ());
	}
	catch (Exception e) {
		Console.WriteLine ("error: " + e.Message);
	}
}
