using UnityEngine;

namespace Velnotia.SimEngine
{
	/// <summary>
	/// Moves its transform along its forward direction at the Stats speeds, per second, and turns it
	/// about the vertical axis.
	/// </summary>
	[RequireComponent(typeof(Stats))]
	public class AnimalMotor : AbstractMotor
	{
		/// <summary>
		/// Degrees per second at full turn input.
		/// </summary>
		public float turnSpeed = 120f;

		private Stats _stats;

		private void Awake()
		{
			_stats = GetComponent<Stats>();
		}

		public override void Walk()
		{
			Move(_stats.walkSpeed);
		}

		public override void WalkBack()
		{
			Move(-_stats.walkSpeed);
		}

		public override void Run()
		{
			Move(_stats.runSpeed);
		}

		public override void Turn(float axisInput)
		{
			base.transform.Rotate(0f, axisInput * turnSpeed * Time.deltaTime, 0f);
		}

		private void Move(float speed)
		{
			base.transform.position += base.transform.forward * speed * Time.deltaTime;
		}
	}
}
