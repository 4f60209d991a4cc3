/*
 * Lays out an alert popup from its prefab children. SetData stacks the title, optional text and
 * one row of up to two buttons downward from y 0 while summing their heights, then shifts them all
 * up by half the total to centre them and sizes the background to Width by that total. Button
 * clicks go through PopupClickDelegateBehaviour, which runs the given delegate and destroys the
 * popup, so the onDestroy callback then runs from OnDestroy. Show plays the optional sound, and
 * OnResume fires when the application resumes.
 */
using UnityEngine;
using DaldeVel.Manager;
using System.Collections.Generic;
using System;

	
	public class UIAlertPopup : MonoBehaviour {
	
		public float MinTextBaseHeight;
		public AudioClip ShowPopup;
		private float height;
		public Action<GameObject> OnResume;
		private UILabel titleLabel;
		private Transform baseSprite;

		private Transform graveTransform;
		private Transform imageTransform;
		private Transform textTransform;
		private UILabel textLabel;
		private Transform baseText;
		private Transform button1;
		private Transform button2;
		public float Width;
		private Action onDestroy;

		public float Height
		{
			set
			{
				height = value;
			}

			get
			{
				return height;
			}
		}

		void Awake()
		{
		}
		
		void Show()
		{
			if(ShowPopup != null){
				DaldeVelMusicManager.Singleton.PlaySound(ShowPopup,1);
			}
		}

		void OnApplicationPause(bool focus)
		{
			// Unity passes true when pausing and false when resuming, so the callback runs on
			// resume.
			if(!focus){
				if(OnResume != null){
					OnResume(gameObject);
				}
			}
		}

		void OnDestroy()
		{
			if(onDestroy != null){
				onDestroy();
			}
		}

		public void SetData(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, Action onDestroy)
		{
			this.onDestroy = onDestroy;
			List<Transform> names = new List<Transform>();
			
			// Must run first, because every transform used below comes from it.
			CacheElements();
			
			// Each button stays hidden unless its text is non-null.
			button1.gameObject.SetActive(false);
			button2.gameObject.SetActive(false);
			
			titleLabel.text = title;
			textLabel.text = text;

			// Variaveis para calcular posicao.
			float verticalSize = 0f;
			float verticalPixel = 25;
			// Add titulo
			verticalSize += verticalPixel;
			titleLabel.transform.localPosition = Vector3.zero + new Vector3(0, -verticalSize, -5);
		
			float titleWidth = titleLabel.width;
		
			float sizeContraint = 380f;
				
			// Titles wider than 380 shrink in proportion: width 500 gives scale 0.76, so height 40
			// becomes (int)30.4 = 30.
			if(titleWidth > sizeContraint)
			{
				float scale = sizeContraint/titleWidth;
				titleLabel.height = (int) (scale*titleLabel.height);
				titleLabel.width = (int) (scale*titleLabel.width);
	
			}

			titleLabel.transform.localPosition = Vector3.zero + new Vector3(0, -verticalSize, -5);

			verticalSize += (verticalPixel/2);
			// With the title at height 30, this gives 25 + 12.5 + 45 = 82.5.
			verticalSize = verticalSize + ( titleLabel.height * 1.5f);
		
			names.Add(titleLabel.transform);


			// Add text
			if(text != null)
			{
				float textMargin = 40;
				float textHeight = textLabel.height;
				float textSize = textHeight + textMargin;
				// The text panel is the label height plus 40, but never less than
				// MinTextBaseHeight.
				textSize = Mathf.Max(textSize, MinTextBaseHeight);
				textTransform.localPosition = Vector3.zero + new Vector3(0, -verticalSize, 0);	
				
				baseText.GetComponent<UISprite>().width = textLabel.width;
				baseText.GetComponent<UISprite>().height = (int) textSize;		
				verticalSize += textSize;
				verticalSize += verticalPixel;
				// When the minimum wins, the label moves down by half the difference: height 60
				// with minimum 150 places it at y -45.
				if(textHeight + textMargin < textSize)
				{
					float diff = textSize - textHeight;
					textLabel.transform.localPosition = new Vector3(0, -diff/2, 0);
				}

				names.Add(textTransform);
			}
		
			// Adiciona botaoes

			bool hasTwoButtons = button1Text != null && button2Text != null;
			// Both buttons share this row; button 1 keeps its prefab x only when there are two
			// buttons, and otherwise it is centred at x 0.
			float buttonsVerticalPosition = verticalSize;

			// Botao 1
			if(button1Text != null)
			{
				button1.gameObject.SetActive(true);
				button1.localPosition = new Vector3( hasTwoButtons ? button1.transform.localPosition.x : 0, -buttonsVerticalPosition, 0);

				button1.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button1Delegate;
				
				UILabel button1Label = button1.Find("Label").GetComponent<UILabel>();

				button1Label.text = button1Text;

				UISprite button1BGSprite = button1.transform.Find("Background").GetComponent<UISprite>();
				(button1.collider as BoxCollider).size = new Vector3(button1BGSprite.width,button1BGSprite.height,0f);

				// The row height comes from button 1 only, plus a gap of 10.
				verticalSize += button1.Find("Background").GetComponent<UISprite>().height ;
				names.Add(button1);
				verticalSize += 10;
				
			}

			// Botao 2
			if(button2Text != null)
			{
				button2.gameObject.SetActive(true);
				button2.localPosition = new Vector3(button2.transform.localPosition.x, -buttonsVerticalPosition, 0);

				button2.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button2Delegate;
				
				UILabel button2Label = button2.Find("Label").GetComponent<UILabel>();
				
				button2Label.text = button2Text;
				
				UISprite button2BGSprite = button2.transform.Find("Background").GetComponent<UISprite>();
				(button2.collider as BoxCollider).size = new Vector3(button2BGSprite.width,button2BGSprite.height,0f);


				names.Add(button2);
			}

			// A bottom padding of 20 completes the total height.
			verticalSize += 20;
			
			// realinhamento
			foreach(Transform child in names) 
				child.localPosition += new Vector3(0,verticalSize/2,0);

			baseSprite.GetComponent<UISprite>().width = (int) Width;
			baseSprite.GetComponent<UISprite>().height =  (int) verticalSize;				

			names.Clear();
		}
		
		void CacheElements()
		{
			titleLabel = transform.Find("Title").GetComponent<UILabel>();	
			baseSprite = transform.Find("Background/Base");
			graveTransform = transform.Find("Background/Graves");

			textTransform = transform.Find("Text");
			textLabel = transform.Find("Text/Label").GetComponent<UILabel>();
			baseText = transform.Find("Text/Base");

			button1 = transform.Find("Button1");
			button2 = transform.Find("Button2");

			imageTransform = transform.Find("Images");
		}
	}
