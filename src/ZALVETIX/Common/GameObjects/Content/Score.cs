/*
 * The single score holder; IncreaseScore adds to the running total.
 */
namespace ZALVETIX.Common.GameObjects
{
    public class Score : Singleton<Score>
    {
        public float score;

        public void IncreaseScore(float amount)
        {
            score += amount;
        }
    }
}
