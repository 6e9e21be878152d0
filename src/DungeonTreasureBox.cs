/*
 * Runs the opening of a dungeon treasure chest as two small state machines, each a delegate that
 * Update calls once per frame. One plays the chest's animation, particles and sound; the other
 * waits for a tap and then for the dialog button. Whichever comes first, a valid tap or the end of
 * the effects, opens the item dialog. The other path then sees the confirm state and does not open
 * it again. Closing the dialog grants the chest's items and clears the flag that IsTreasureBox
 * reports.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonTreasureBox 
{
	private delegate void UpdateState ();
	private bool m_isTreasureBox;							// 宝箱状態
	private TreasureBoxDataInfo m_data;						// 宝箱データ
	private Animation m_openAnim;							// 宝箱アニメーション
	private ParticleController m_psController;

	/// <summary>
	/// Animation track: UpdateAnimStateOpen on the first tick, then UpdateAnimStateOpenWait until
	/// the lid animation and particles finish, then the empty UpdateAnimStateEnd.
	/// </summary>
	private UpdateState m_updateAnimState;
	/// <summary>
	/// Input track: UpdateStateTouch until the dialog is opened, then UpdateStateConfirm, which
	/// stays set even after the window closes.
	/// </summary>
	private UpdateState m_updateState;
	
	public DungeonTreasureBox()
	{
	}

	/// <summary>
	/// Must be called before Update, because it supplies m_data, which the first animation tick
	/// reads, and arms both tracks.
	/// </summary>
	public void TreasureBoxStart( TreasureBoxDataInfo i_data )
	{
		m_data = i_data;

		m_updateState     = new UpdateState( UpdateStateTouch );
		m_updateAnimState = new UpdateState( UpdateAnimStateOpen );

		m_isTreasureBox = true;
		ga.SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	public void TreasureBoxEnd()
	{
	}

	public bool IsTreasureBox()
	{
		return m_isTreasureBox;
	}
	
	public void Update()
	{
		if( m_updateAnimState != null ) {
			m_updateAnimState();
		}
		if( m_updateState != null ) {
			m_updateState();
		}
	}

	private void UpdateAnimStateOpen()
	{
		GameObject obj = m_data.Map3dObj.transform.FindChild( "MdlTreasure" ).gameObject;
		m_openAnim = obj.GetComponent<Animation>();
		m_openAnim.Play();
		
		m_psController = obj.GetComponent<ParticleController>();
		m_psController.Play();

		SoundUtil.RequestSe( "se_009", false );

		m_updateAnimState = new UpdateState( UpdateAnimStateOpenWait );
	}
	
	private void UpdateAnimStateOpenWait()
	{
		if( m_openAnim.isPlaying ) {
			return;
		}

		if( m_psController.IsPlaying() ) {
			return;
		}
		// Delegate equality compares target and method, so this is true only while the input track
		// is still waiting for a tap; if a tap already opened the dialog, it is not opened a
		// second time.
		if( m_updateState != new UpdateState(UpdateStateConfirm) ) {	// タップ待なら
			OpenDialogWindowTreasureBox();
			m_updateState = new UpdateState(UpdateStateConfirm);
		}

		m_updateAnimState = new UpdateState( UpdateAnimStateEnd );
	}
	
	private void UpdateAnimStateEnd()
	{
	}

	private void UpdateStateTouch()
	{
		if( ga.SingletonMono<UiTouchChecker>.instance.IsInValidClick() ) {
			OpenDialogWindowTreasureBox();
			m_updateState = new UpdateState(UpdateStateConfirm);
		}
	}

	private void UpdateStateConfirm()
	{
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		// INVALID means no button was pressed this frame, so polling continues; buttons other than
		// CLOSE and C also leave the state unchanged.
		if( button == DialogWindowManager.eButton.INVALID ) {
			return;
		}else if( button == DialogWindowManager.eButton.CLOSE || button == DialogWindowManager.eButton.C ) { 
			UserData userData = ga.SingletonMono<GameManager>.instance.UserData;
			foreach( TreasureBoxDataInfo.ItemData i_itemData in m_data.ItemDataList ) {
				userData.AddItemDungeon( i_itemData.m_itemId, i_itemData.m_itemNum );
			}
			ga.SingletonMono<UiStatusBar>.instance.SetRuneHaveNum( userData.RuneDataArray );
			DialogWindowUtil.CloseWindow();
			// Cleared last, so a caller polling IsTreasureBox sees false only after the items are
			// granted and the window is closed.
			m_isTreasureBox = false;
		}
	}

	private void OpenDialogWindowTreasureBox()
	{
		TextDataManager tdManager = ga.SingletonMono<TextDataManager>.instance;

		List<DialogWindow.TextData> textList = new List<DialogWindow.TextData>();
		DialogWindow.TextData data = new DialogWindow.TextData();
		data.ObjName = "Txt";

		int rarityMax = 0;
		foreach( TreasureBoxDataInfo.ItemData i_itemData in m_data.ItemDataList ) {

			ItemData.Param param = ga.SingletonMono<ItemDataManager>.instance.GetItemData(i_itemData.m_itemId);
			// Only items whose id is above RUNE_COLOR_PERPLE_ITEM_ID and whose rarity is above
			// normal get a rarity prefix; the key uses rarity minus one, e.g. rarity 3 gives text
			// key d_0302.
			if( param.m_id > AppDefine.RUNE_COLOR_PERPLE_ITEM_ID ) {
				if( param.m_rarity > AppDefine.ITEM_RARITY_NORMAL ) {
					data.Text += tdManager.GetTextData(string.Format( "d_030{0}", param.m_rarity-1 )).m_text + " ";
				}
			}
			data.Text += string.Format( tdManager.GetTextData("d_0200").m_text, param.m_name, i_itemData.m_itemNum );
			data.Text += "\n";

			// The highest rarity among the items is passed to OpenWindow along with the two sound
			// names.
			if( rarityMax < param.m_rarity ) {
				rarityMax = param.m_rarity;
			}
		}
		data.Text += tdManager.GetTextData("d_0201").m_text;
		textList.Add( data );
		DialogWindowUtil.OpenWindow( DialogWindowManager.eType.S_OK, textList, rarityMax, "se_002B", "se_003" );
	}
}
