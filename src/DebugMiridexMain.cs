/*
 * Debug screen with buttons that send Tapjoy requests: connect, refresh points, spend 10, award 10
 * and show offers. Labels below them show the point total, a connecting notice while a request is
 * pending, and an error notice.
 */
using UnityEngine;
using ga;

public class DebugMiridexMain : BaseMonoBehaviour
{
	private void OnGUI()
	{
		Rect rect;
		float topRate = 0.1f;
		float bottomRate = 0.18f;
		// Each row is 0.08 of the screen tall and the next starts 0.1 lower, so rows span
		// 0.1–0.18, 0.2–0.28 and so on.
		float space = 0.1f;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(GUI.Button(rect,"Connect"))
		{
			TapjoyManager.instance.RequestConnect();
		}
		topRate += space;
		bottomRate += space;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(GUI.Button(rect,"Get Point"))
		{
			TapjoyManager.instance.RequestUpdatePoint();
		}
		topRate += space;
		bottomRate += space;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(GUI.Button(rect,"Spend Point"))
		{
			TapjoyManager.instance.RequestSpendPoint(10);
		}
		topRate += space;
		bottomRate += space;


		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(GUI.Button(rect,"Award Point"))
		{
			TapjoyManager.instance.RequestAwardPoint(10);
		}
		topRate += space;
		bottomRate += space;


		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(GUI.Button(rect,"Show Offers"))
		{
			TapjoyManager.instance.RequestShowOffers();
		}
		topRate += space;
		bottomRate += space;

		// This second advance leaves one empty row between the buttons and the labels.
		topRate += space;
		bottomRate += space;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		GUI.Label(rect,"Point : "+TapjoyManager.instance.TotalPoint);
		topRate += space;
		bottomRate += space;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		// A label is drawn only when its condition holds, but the row is always advanced, so each
		// label keeps a fixed position.
		if(TapjoyManager.instance.IsEndRequest()==false) GUI.Label(rect,"Connecting...");
		topRate += space;
		bottomRate += space;

		rect = AppUtil.RectPercent(0.3f,topRate,0.7f,bottomRate);
		if(TapjoyManager.instance.IsError) GUI.Label(rect,"Error !!");
		topRate += space;
		bottomRate += space;
	}
}
