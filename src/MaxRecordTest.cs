/*
 * Benchmarks ZDatabase by writing 100000 string records from a coroutine, 50 per frame. It then
 * times single reads of the first, middle and last keys and shows the results through OnGUI. One
 * stopwatch is reset between measurements, so each figure stands alone. GuiMsg carries progress
 * and then the final report to OnGUI.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class MaxRecordTest : MonoBehaviour
{
	/// <summary>
	/// Keys are Record_ followed by the counter, so the first write goes to Record_1.
	/// </summary>
	private const string FieldNamePrefix = "Record_{0}";
	private const string RecordText = "This is record {0}";
	private const string GuiAddMsg = "Added {0} records - {1} / {2}";
	private const int MaxRecords = 100000;

	private int RecordCounter;
	private const int NumRecordsToAdd = 50;

	private string GuiMsg = string.Empty;
	private readonly Rect GuiMsgRect = new Rect(0f, 0f, 400f, 500f);

	private readonly System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

	private void Start()
	{
		watch.Start();
		StartCoroutine(AddRecords());
	}

	private void Update()
	{
		AddRecords();
	}

	private IEnumerator AddRecords()
	{
		// The counter is incremented before each write, and the inner break stops writing once it
		// passes MaxRecords.
		while (RecordCounter <= MaxRecords)
		{
			for (var i = 0; i < NumRecordsToAdd; i++)
			{
				RecordCounter++;
				if (RecordCounter > MaxRecords)
				{
					break;
				}

				ZDatabase.Write(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()),
					string.Format(RecordText, RecordCounter));
			}

			GuiMsg = string.Format(GuiAddMsg, NumRecordsToAdd, RecordCounter, MaxRecords);
			// Yielding after each batch spreads the writes over frames and lets OnGUI show
			// progress between them.
			yield return new WaitForEndOfFrame();
		}
		RecordCounter = MaxRecords;	// the last pass counted one past the final record

		watch.Stop();

		var sb = new StringBuilder();
		sb.AppendFormat("Adding {0} Records Time: {1} ms\r\n", MaxRecords, watch.ElapsedMilliseconds);
		// Resetting zeroes the elapsed time so each read below is timed on its own.
		watch.Reset();

		// Test Reading First Record
		watch.Start();
		ZDatabase.ReadString(string.Format(FieldNamePrefix, "1"));
		watch.Stop();
		sb.AppendFormat("Reading First Record: {0}ms\r\n", watch.ElapsedMilliseconds);
		yield return new WaitForEndOfFrame();
		watch.Reset();

		// Test Reading Middle Record
		watch.Start();
		// Integer division picks the middle key; a counter of 100000 gives Record_50000.
		ZDatabase.ReadString(string.Format(FieldNamePrefix, (RecordCounter / 2).ToString().Trim()));
		watch.Stop();
		sb.AppendFormat("Reading Middle Record: {0}ms\r\n", watch.ElapsedMilliseconds);
		yield return new WaitForEndOfFrame();
		watch.Reset();

		// Test Reading Last Record
		watch.Start();
		ZDatabase.ReadString(string.Format(FieldNamePrefix, RecordCounter.ToString().Trim()));
		watch.Stop();
		sb.AppendFormat("Reading Final Record '{0}':  {1}ms", RecordCounter, watch.ElapsedMilliseconds);
		yield return new WaitForEndOfFrame();

		GuiMsg = sb.ToString();
	}

	/// <summary>
	/// Draws GuiMsg in a fixed 400 by 500 area once the message is non-empty.
	/// </summary>
	private void OnGUI()
	{
		if (!string.IsNullOrEmpty(GuiMsg))
		{
			GUI.Label(GuiMsgRect, GuiMsg);
		}
	}
}
