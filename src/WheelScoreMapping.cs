using UnityEngine;

/// <summary>
/// Wheel score mapping.
/// Data structure to store life sized list of inner wheel scores. 
/// </summary>
public class WheelScoreMapping : MonoBehaviour {

	[System.Serializable]
	public class WheelScoreData
	{
        /// <summary>
        /// Wheel score type contains data about whether how the score data
        /// responds to the player's actions.
        /// Money => Score will be added on each correct action.
        /// Bankrupcy => Score will be lost.
        /// Rust => Temporary buffer score is lost.
        /// Joker => Game Wheel turns unavailable for 1 turn.
        /// </summary>
		public enum wheelScoreType
		{
			Money,
			Bankrupcy,
			Joker,
			Rust
		}

		public wheelScoreType scoreType;
		public int scoreValue;
	}
		
	/// <summary>
	/// The wheel score data set.
	/// Each key in the array refers to an individual sector of the wheel.
	/// </summary>
	public WheelScoreMapping.WheelScoreData[] wheelScoreDataSet;

	/// <summary>
	/// Gets the data count.
	/// This is used to dynamically calculate the number of swctors present
	/// in the wheel and position based on the size of the array.
	/// </summary>
	/// <returns>The length of the array in inspector.</returns>
	public int getDataCount()
	{
		return wheelScoreDataSet.Length;
	}

}
