/*
 * ImageInfo carries a sprite name, an amount and an optional type word for one reward image.
 * UIPopup builds a dialog from its prefab children. SetData stacks the title, optional text, an
 * optional centred row of images and up to two buttons downward while summing their heights. It
 * then shifts everything up by half the total and sizes the background, grave decoration and close
 * button to match. Sizes come from localScale and relativeSize, and Show plays the sound and
 * forces one Update and LateUpdate pass over the popup's hierarchy.
 */
using UnityEngine;
using DaldeVel.Manager;
using System.Collections.Generic;

public class ImageInfo
		{
			private string imagePath;
			private int ammount;
			private string type;
			
			/// <summary>
			/// An Ammount of -1 hides the amount label in SetData.
			/// </summary>
			public ImageInfo(string imagePath = "", int ammount = -1, string type = "")
			{
				this.imagePath = imagePath;
	
				this.ammount = ammount;

				this.type = type;
			}

			public int Ammount
			{
				set
				{
					ammount = value;
				}

				get
				{
					return ammount;
				}
			}

			public string ImagePath
			{
				set
				{
					imagePath = value;
				}

				get
				{
					return imagePath;
				}
			}

			public string Type
			{
				set
				{
					type = value;
				}

				get
				{
					return type;
				}
			}
			
		}

	public class UIPopup : MonoBehaviour {

		public GameObject ImagePrefab;

		public float MinTextBaseHeight;
		public AudioClip ShowPopup;
		private float height;

		private UILabel titleLabel;
		private Transform baseSprite;
		private Transform graveTransform;
		private Transform imageTransform;
		private Transform textTransform;
		private UILabel textLabel;
		private Transform baseText;
		private Transform button1;
		private Transform button2;
		private Transform closeButton;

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
			DaldeVelMusicManager.Singleton.PlaySound(ShowPopup,1);

			for(int i=0;i<1;++i){
				BroadcastMessage("Update",SendMessageOptions.DontRequireReceiver);
				// BroadcastMessage defaults to RequireReceiver here, so an error is logged if
				// nothing in the hierarchy has LateUpdate.
				BroadcastMessage("LateUpdate");
			}
		}

		public void SetData(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, List<ImageInfo> images, bool close)
		{
			CacheElements();
			
			// The buttons and the close button start inactive along with all their children, and
			// each is re-enabled only when requested.
			button1.gameObject.SetActiveRecursively(false);
			button2.gameObject.SetActiveRecursively(false);
			closeButton.gameObject.SetActiveRecursively(false);
	
			
			titleLabel.text = title;
			textLabel.text = text;

			List<Transform> names = new List<Transform>();
			
			float verticalSize = 0;
			
			float verticalPixel = 25;
			
			// Add titulo
			verticalSize += verticalPixel/2;
				
			titleLabel.transform.localPosition = Vector3.zero + new Vector3(0, -verticalSize, -5);

			// A title wider than 380 shrinks uniformly: width 475 scales by 0.8.
			float titleWidth = titleLabel.relativeSize.x * titleLabel.transform.localScale.x;
			float sizeContraint = 380;

			if(titleWidth > sizeContraint)
			titleLabel.transform.localScale *= sizeContraint/titleWidth;

			verticalSize += verticalPixel/2;
			// The total so far is 12.5 + 12.5 + the scaled title height.
			verticalSize = verticalSize + titleLabel.relativeSize.y * titleLabel.transform.localScale.y;
				
			names.Add(titleLabel.transform);
			
			// Add text
			if(text != null)
			{
				float textMargin = 40;
				float textHeight = textLabel.relativeSize.y * textLabel.transform.localScale.y;
				float textSize = textHeight + textMargin;


				textSize = Mathf.Max(textSize, MinTextBaseHeight);
				
				textTransform.localPosition = Vector3.zero + new Vector3(0, -verticalSize, 0);	
				
				// The text base's y scale serves as its height.
				baseText.transform.localScale = new Vector3(baseText.transform.localScale.x, textSize, baseText.transform.localScale.z);				
				verticalSize += baseText.transform.localScale.y;
				
				verticalSize += verticalPixel;
				
				if(textHeight + textMargin < textSize)
				{
					float diff = textSize - textHeight;
					textLabel.transform.localPosition = new Vector3(0, -diff/2, 0);
				}
				

				names.Add(textTransform);
			}

			// Add images
			if(images != null)
			{
				float imageMaxWidth = 120;
				float imageMaxHeight = 120;
				float maxVerticalSize = 0;
				
				foreach(ImageInfo imageInfo in images)
				{
					GameObject image = Instantiate(ImagePrefab) as GameObject;					
					image.transform.parent = imageTransform;
					image.transform.localScale = Vector3.one;
					image.transform.localPosition = Vector3.zero;

					UISprite sprite = image.transform.Find("Sprite").GetComponent<UISprite>();
					sprite.spriteName = imageInfo.ImagePath;
					sprite.MakePixelPerfect();
					
					Vector3 scaleModifier = sprite.transform.localScale;
					
					// Each sprite is fitted into a 120 by 120 box: 240x60 becomes 120x30, and
					// 60x60 is enlarged to 120x120.
					float scale = Mathf.Min(imageMaxWidth/scaleModifier.x, imageMaxHeight/scaleModifier.y);

					scaleModifier *= scale;

					// The row height is 240 for any non-empty list, whatever the image sizes; an
					// empty list leaves it at 0.
					maxVerticalSize = Mathf.Max(maxVerticalSize, 240);
					
					sprite.transform.localScale = scaleModifier;

					UILabel label = image.transform.Find("Label").GetComponent<UILabel>();
					
					string labelText = imageInfo.Ammount.ToString();
					
					if(!string.IsNullOrEmpty(imageInfo.Type))
					{
						// Amount 3 with type "coins" reads "3 coins"; without a type, it reads
						// just "3".
						labelText = string.Format("{0} {1}",imageInfo.Ammount, imageInfo.Type);
					}

					label.text = labelText;

					if(imageInfo.Ammount == -1)
					{
						label.enabled = false;
					}
				}
				
				// The row is centred half its height below the current total.
				imageTransform.localPosition = Vector3.zero + new Vector3(0, -(verticalSize + maxVerticalSize/2), -1);
				
				verticalSize += maxVerticalSize;
				verticalSize += verticalPixel;
				
				Vector3 gridPosition = imageTransform.localPosition;
				
				// Moves the grid left so its cells centre on x 0: cellWidth 150 with 3 images
				// gives -225 + 75 = -150, so cells spaced from the grid origin land at -150, 0 and
				// 150.
				gridPosition.x = -(imageTransform.GetComponent<UIGrid>().cellWidth * images.Count) /2;
				gridPosition.x += imageTransform.GetComponent<UIGrid>().cellWidth /2;
				
				imageTransform.localPosition = gridPosition;

				names.Add(imageTransform);
			}
			
			// Adiciona botaoes
			
			// Botao 1
			if(button1Text != null)
			{
				button1.gameObject.SetActiveRecursively(true);
				// Buttons stack vertically, each centred at x 0.
				button1.localPosition = Vector3.zero + new Vector3(0, -verticalSize, 0);

				button1.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button1Delegate;
				
				UILabel button1Label = button1.Find("Label").GetComponent<UILabel>();
				
				button1Label.text = button1Text;

				Transform button1BG = button1.Find("Background");
				
				Vector3 scaleFixer = button1BG.localScale;
				
				// The background width is the label's scaled width plus 100, and the collider
				// takes the same size vector.
				scaleFixer.x = button1Label.relativeSize.x * button1Label.transform.localScale.x + 100;
				
				button1BG.localScale = scaleFixer;
				
				(button1.collider as BoxCollider).size = scaleFixer;
				
				// Button 1 adds its height plus 10; button 2, below it, adds its height plus 20.
				verticalSize += button1.Find("Background").localScale.y ;
		
				names.Add(button1);
				verticalSize += 10;
				
			}
			
			// Botao 2
			if(button2Text != null)
			{
				button2.gameObject.SetActiveRecursively(true);
				button2.localPosition = Vector3.zero + new Vector3(0, -verticalSize, 0);

				button2.GetComponent<PopupClickDelegateBehaviour>().ClickDelegate = button2Delegate;
				
				UILabel button2Label = button2.Find("Label").GetComponent<UILabel>();
				
				button2Label.text = button2Text;
				
				Transform button2BG = button2.Find("Background");
				
				Vector3 scaleFixer = button2BG.localScale;
				
				scaleFixer.x = button2Label.relativeSize.x * button2Label.transform.localScale.x + 100;
				
				button2BG.localScale = scaleFixer;
				
				(button2.collider as BoxCollider).size = scaleFixer;
				
				verticalSize += button2.Find("Background").localScale.y ;
				verticalSize += 20;
				
				names.Add(button2);
				
				
			}

		// A further 20 of bottom padding completes the total.
		verticalSize += 20;
			
		// Shifting each element up by half the total centres the stack on y 0.
		foreach(Transform child in names) 
				child.localPosition += new Vector3(0,verticalSize/2,0);
		
		// The background is 632 wide and exactly as tall as the total.
		baseSprite.localScale = new Vector3(632, verticalSize, 1);
		
		// The graves sit 19 below the top edge.
		graveTransform.localPosition = new Vector3(0, verticalSize/2 - 19, 0);
		
		// x 316 is half of 632, the right edge; y is the top edge capped at 350, so a total of 800
		// gives 350 rather than 400.
		closeButton.localPosition = new Vector3(316, Mathf.Min(verticalSize/2, 350), 0);
			closeButton.gameObject.SetActiveRecursively(close);
			
			names.Clear();
		}
		
		/// <summary>
		/// Looks up the children by path on each SetData call.
		/// </summary>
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
			closeButton = transform.Find("CloseButton");
			
			imageTransform = transform.Find("Images");
		}
	}
