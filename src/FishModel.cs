/*
 * Holds one fish's type, timing, stats and motion. Each create method writes startPoint and
 * velocity, either from raw coordinates divided by 10 or from fixed test positions; createFish
 * also encodes which sector around the origin the start lies in.
 */
using UnityEngine;

[System.Serializable]
public class FishModel
{
		public int fishType;
		public float timeStart;
		public float serverTime;
		public float speed;
		public double blood;
		public int money;
		public int direction;
		public int fishID;
		public float scale = 1f;
		public Vector3 startPoint = new Vector3();
		public Vector3 velocity = new Vector3();

		public FishModel ()
		{
		}

		public void createFish (float startX, float startY, int direction)
		{
				float _x = startX / 10;
				float _y = startY / 10;
				float _vx = 0;
				float _vy = 0;
				// The lines y = ±x·5.4/9.6 split the plane into eight sectors. The tens digit (0
				// to 70) names the sector and the units digit is direction % 5. Example: startX 50
				// and startY 10 give (5, 1); 1 < 2.8125, so the third branch gives 22 for
				// direction 7. When _x is exactly 0 no branch matches and the old direction stays.
				if (_x < 0 && _y > 0 && _y > (_x * -5.4 / 9.6f)) {
						this.direction = direction % 5;
						
				} else if (_x > 0 && _y > 0 && _y >= (_x * 5.4f / 9.6f)) {
						this.direction = (direction % 5) + 10;

				} else if (_x > 0 && _y > 0 && _y < (_x * 5.4f / 9.6f)) {
						this.direction = (direction % 5) + 20;

				} else if (_x > 0 && _y < 0 && _y > (_x * -5.4f / 9.6f)) {
						this.direction = (direction % 5) + 30;

				} else if (_x > 0 && _y < (_x * -5.4f / 9.6f)) {
						this.direction = (direction % 5) + 40;

				} else if (_x < 0 && _y < (_x * 5.4f / 9.6f)) {
						this.direction = (direction % 5) + 50;

				} else if (_x < 0 && _y < 0 && _y > (_x * 5.4f / 9.6f)) {
						this.direction = (direction % 5) + 60;

				} else if (_x < 0 && _y <= (_x * -5.4f / 9.6f)) {
						this.direction = (direction % 5) + 70;

				}

				startPoint = new Vector3 (_x, _y, 0);
				// velocity is always zero here.
				velocity = new Vector3 (_vx, _vy, 0);
		}

		public void createFish2 (float startX, float startY, int direction)
		{
				
			float _x = startX / 10;
			float _y = startY / 10;
			float _vx = 0;
			float _vy = 0;
			


			startPoint = new Vector3 (_x, _y, 0);
			velocity = new Vector3 (_vx, _vy, 0);
		}

		public void createTestPosition (int position)
		{
				float _x = 0;
				float _y = 0;
				
				float _vx = 0;
				float _vy = 0;
				switch (position) {
				case (1):
						_x = -8;
						_vx = -7;
						_y = 0;
						_vy = 0;
						break;
				case (2):
						_x = -9.5f;
						_vx = -7;
						_y = 0.5f;
						_vy = 0.5f;
						break;
				case (3):
						_x = -9.5f;
						_vx = -7;
						_y = -0.5f;
						_vy = -0.5f;
						break;
				case (4):
						_x = -9;
						_vx = -8;
						_y = 0;
						_vy = 0;
						break;
				}
				startPoint = new Vector3 (_x, _y, -10);
				// Velocity is the offset from the start to the target (_vx, _vy); for position 2
				// it is (2.5, 0, -10). Any other position gives start (0, 0, -10) and velocity (0,
				// 0, -10).
				velocity = new Vector3 (_vx - _x, _vy - _y, -10);
		}
}
