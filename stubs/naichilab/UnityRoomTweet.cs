// Stand-in for the unityroom tweet service: there is no browser to open a post in, so the post that
// would be shared is written to the console.
using System;
using System.Linq;

namespace naichilab
{
	public static class UnityRoomTweet
	{
		public static void Tweet( string gameId, string text, params string[] hashtags )
		{
			Console.WriteLine( "Tweet [" + gameId + "]: " + text + string.Concat( hashtags.Select( h => " #" + h ) ) );
		}
	}
}
