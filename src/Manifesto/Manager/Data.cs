/*
 * Serializable container of string-keyed boolean activity flags plus open, done, points and stars
 * counters.
 */
using System;
using System.Collections.Generic;


namespace Manifesto.Manager
{
    [Serializable]
	internal class Data
	{
        public Dictionary<string, bool> activities = new Dictionary<string, bool>();

	    public int open;

        public int done;

	    public int points;

	    public int stars;
    }
}
