/*
 * Implements a timed switch that the player turns on by touching it. Each activation broadcasts
 * FixedActiveTime under the shared parent. Every active switch, including the one just hit, adds
 * that time to its budget. Update turns a switch off once the time since its activation reaches
 * its budget.
 */
using UnityEngine;

public class TriggerForTiming : MonoBehaviour {

	public float FixedActiveTime;
	public Sprite DisActiveSprite;
	public Sprite ActiveSprite;
	public bool IsActive;
	private float _totalActiveTime;
	private float _startTimeOfActivation;

	private SpriteRenderer _spriteRenderer;
	private BoxCollider2D _boxCollider2D;

	void Start()
	{
		IsActive = false;

		_spriteRenderer = GetComponent<SpriteRenderer>();
		_boxCollider2D = GetComponent<BoxCollider2D>();
	}

	void Update()
	{
		if (IsActive && Time.time - _startTimeOfActivation >= _totalActiveTime) {
			IsActive = false;
			// The budget is cleared, so the next activation starts from only the broadcast time.
			_totalActiveTime = 0;
			_spriteRenderer.sprite = DisActiveSprite;
			_boxCollider2D.enabled = true;
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.name=="Player" && !IsActive) {
			IsActive = true;
			// The collider stays off while the switch is active.
			_boxCollider2D.enabled = false;
			// With FixedActiveTime 3, a switch hit first gets 3. When a second switch is hit, the
			// first gets another 3, for 6 in total, and the second gets 3.
			transform.parent.BroadcastMessage ("AddTimeToAllActiveTriggers", FixedActiveTime);
			_startTimeOfActivation = Time.time;
			_spriteRenderer.sprite = ActiveSprite;
			Debug.Log ("active" + IsActive);
		}
	}

	void AddTimeToAllActiveTriggers(float AddingActiveTime)
	{
		if (IsActive) {
			_totalActiveTime += AddingActiveTime;
			Debug.Log ("total = " + _totalActiveTime + name);
		}
	}
}
