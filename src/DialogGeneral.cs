/*
 * Shows a message panel (_DialogInOut) with a scaling text pop-up inside it. SetText picks the
 * message type, which sets the character animation and whether the OK button renders; MESSAGE and
 * TASK_COMPLETED close when the window collider is clicked. Closing scales the text out, and its
 * hiding-end callback hides the panel and raises EventMessageEndShow. Requests to hide are ignored
 * while a message type other than NONE is set.
 */
using UnityEngine;

public class DialogGeneral : TDialog
{
    public delegate void delegateEvVoid();
    public enum EMessageType
    {
        NONE,TASK_TO_DO,HURRY_UP,TASK_COMPLETED,TASK_FAILED,MESSAGE
    }

    public TextMesh _Text; 
    public DialogScaleInOut _TextScaleInOut;
    public Animation _AnimGeneral;

    public Collider _WindowCollider;
    public MeshRenderer _ButtonOk;
     
    
    private EMessageType m_eCurrentMessage;    

    public static event DialogGeneral.delegateEvVoid EventMessageEndShow;


    #region Metody
    public override bool Visible
    {
        get
        {
            return _DialogInOut.Visible;
        }
        set
        {
            if (value)
            {
                _DialogInOut.Visible = value; 
                // While the panel is still appearing the text is hidden at once; EvEndShowing
                // scales it in when the panel finishes.
                if (!_DialogInOut.IsActive)
                {
                    _TextScaleInOut.SetVisible(false);
                }                
            }
            else
            {
                // Closing the panel here is refused until the current message is reset to NONE.
                if (m_eCurrentMessage == EMessageType.NONE)
                {
                    _TextScaleInOut.Visible = value;
                    _DialogInOut.Visible = value;
                }
            }
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Chains the end of the text's scale-out to hiding the whole panel.
        _TextScaleInOut._EvHidingEnd += EvTextScaleOutEnd;
        _TextScaleInOut._EvShowingEnd += EvTextScaleInEnd;
    }

	    private void Update()
    {
		// Messages only react to clicks in these stage states.
		if(Level.instance.StageState == Level.EGameState.MODE_NORMAL || Level.instance.StageState == Level.EGameState.TUTORIAL || Level.instance.StageState == Level.EGameState.END_GAME)
		{
	        switch (m_eCurrentMessage)
	        {
	            case EMessageType.NONE: break;
	            case EMessageType.HURRY_UP: break;
	            case EMessageType.MESSAGE: UpdateMsg(); break;
	            case EMessageType.TASK_COMPLETED: UpdateTaskCompleted(); break;
	            case EMessageType.TASK_FAILED: break;
	            case EMessageType.TASK_TO_DO: break;


	        }
		}
    }    

    private void UpdateTaskCompleted()
    {
        if (Input.GetMouseButtonDown(0)) 
        {
            // Clicks are cast from the second camera in Camera.allCameras and count only when they
            // hit the window collider.
            Ray ray = Camera.allCameras[1].ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            if (_WindowCollider.Raycast(ray, out hit, Mathf.Infinity))
            { 
                _TextScaleInOut.Visible = false;
                m_eCurrentMessage = EMessageType.NONE;              
            }            
        }
    }

    private void UpdateMsg() 
    {
        // Unlike task-completed, a plain message can only be closed once its text has fully scaled
        // in.
        if (_TextScaleInOut.IsActive)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.allCameras[1].ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                                
                if (_WindowCollider.Raycast(ray, out hit, Mathf.Infinity))
                {
                    _TextScaleInOut.Visible = false;
                    m_eCurrentMessage = EMessageType.NONE;
                }
            }
        }
    }

    public void SetText(string strText, EMessageType eMsgType)
    {	
		
        m_eCurrentMessage = eMsgType;

        switch (m_eCurrentMessage)
        {
            case EMessageType.NONE:
				_ButtonOk.enabled = true;
				break; 

            case EMessageType.HURRY_UP:
				_AnimGeneral.Play("GuiGenTalk");
				break;

            case EMessageType.MESSAGE:
				_ButtonOk.enabled = true;
				_AnimGeneral.Play("GuiGenTalk");
				break;
            
            case EMessageType.TASK_COMPLETED:
				_AnimGeneral.Play("GuiGenWow");
				_ButtonOk.enabled = true;
				break;

            case EMessageType.TASK_FAILED: break;

            case EMessageType.TASK_TO_DO:
				_AnimGeneral.Play("GuiGenTalk");
                // Task-to-do hides the OK button; HURRY_UP and TASK_FAILED leave it as it was.
                _ButtonOk.enabled = false;
				break;
        }

		_Text.text = strText;

    }

    public string GetText()
    {
        return _Text.text;
    }

    public override void EvEndShowing()
    {
		_TextScaleInOut.Visible = true;
		
		
        if (EvDialogEndShowing != null)
        {
            EvDialogEndShowing(name);
        }

    }

    protected void EvTextScaleOutEnd()
    {
        _DialogInOut.Visible = false;

        if (EventMessageEndShow != null)
        {
            EventMessageEndShow();
        }
    }

    protected void EvTextScaleInEnd()
    {
    }
    #endregion
}
