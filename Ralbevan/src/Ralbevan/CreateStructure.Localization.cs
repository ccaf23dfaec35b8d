/*
 * Sets the form's visible texts, tooltips and many string fields for the current language.
 * ApplyLocalization first builds one language identifier from a packed-string prefix and
 * CaldeRexHost.CurrentLanguage. It then sends each entry through parseLine, which reads two packed
 * strings, a key and a fallback, and passes both with the language to Translator.Translate. Each
 * result goes to a control's Text, to hintToolTip for a control, or to a string field of the form.
 * The work is wrapped between two Translator.LogSection calls, and the language string must exist
 * before the first parseLine call.
 */
using System.Windows.Forms;

namespace Ralbevan
{
	public partial class CreateStructure : System.Windows.Forms.Form
	{
		/// <summary>
		/// Resolves one localized text from two integer indices, each decoded by
		/// StringTable.EmbeddedStrings.ReadPackedString. The first result is the lookup key and the
		/// second is passed as Translate's third argument. Nothing is cached, so every call decodes
		/// both strings again, even when a default index repeats.
		/// </summary>
		private string parseLine( string language, int keyIndex, int defaultIndex )
		{
			// The key is read before the fallback, and both are read before Translate runs. A
			// failure inside ReadPackedString therefore stops this call before any translation is
			// attempted.
			return Translator.Translate( language, StringTable.EmbeddedStrings.ReadPackedString( keyIndex ), StringTable.EmbeddedStrings.ReadPackedString( defaultIndex ) );
		}

		/// <summary>
		/// Does all the work when it is called. Controls and fields keep whatever it assigned until
		/// it runs again, so a later change to CaldeRexHost.CurrentLanguage shows up only after
		/// another call.
		/// </summary>
		private void ApplyLocalization()
		{
			string l = null;

			// Writes the opening log marker for this localization pass. The closing marker at the
			// end of the method uses a different packed index, so the two can be told apart in the
			// log.
			Translator.LogSection( StringTable.EmbeddedStrings.ReadPackedString( 77178 ) );

			// Built once and reused by every parseLine call below. The language part comes from
			// CurrentLanguage.ToString(), so the identifier changes whenever that value's text
			// form changes.
			l = StringTable.EmbeddedStrings.ReadPackedString( 137 ) + CaldeRexHost.CurrentLanguage.ToString();

			// Assigning Text on the form sets its window caption.
			Text = parseLine( l, 79438, 79479 );

			// SetToolTip binds a text to a control on the shared hintToolTip component, and
			// calling it again for the same control replaces the earlier text. The four buttons
			// handled here get only a tooltip in this method, not a new Text.
			hintToolTip.SetToolTip( createButton, parseLine( l, 79512, 79581 ) );
			hintToolTip.SetToolTip( cancelButton, parseLine( l, 79660, 79735 ) );
			hintToolTip.SetToolTip( removeNodeButton, parseLine( l, 79824, 79891 ) );
			hintToolTip.SetToolTip( moveUpButton, parseLine( l, 79944, 80015 ) );

			// From here on, a button usually gets two separate lookups: one key for its caption
			// and another for its tooltip. Each lookup has its own fallback index.
			ImportButton.Text = parseLine( l, 80072, 76606 );
			hintToolTip.SetToolTip( ImportButton, parseLine( l, 80145, 80232 ) );

			RemoveButton.Text = parseLine( l, 80305, 76740 );
			hintToolTip.SetToolTip( RemoveButton, parseLine( l, 80380, 80469 ) );

			helpButton.Text = parseLine( l, 80526, 76953 );
			hintToolTip.SetToolTip( helpButton, parseLine( l, 80605, 80698 ) );

			createButton2.Text = parseLine( l, 80759, 76672 );
			hintToolTip.SetToolTip( createButton2, parseLine( l, 80838, 80931 ) );

			addNodeButton.Text = parseLine( l, 80992, 81067 );
			hintToolTip.SetToolTip( addNodeButton, parseLine( l, 81096, 81185 ) );

			browseButton.Text = parseLine( l, 81276, 18411 );
			hintToolTip.SetToolTip( browseButton, parseLine( l, 81333, 81404 ) );

			// The two labels get only a caption. StructureComboBox gets only a tooltip.
			languageLabel.Text = parseLine( l, 81445, 76808 );
			nameLabel.Text = parseLine( l, 81524, 77041 );
			hintToolTip.SetToolTip( StructureComboBox, parseLine( l, 81609, 81674 ) );

			// Stored in a field rather than handed to hintToolTip, so this method attaches it to
			// no control.
			elementToolTip = parseLine( l, 81775, 81838 );
			hintToolTip.SetToolTip( structureTree, parseLine( l, 81968, 82031 ) );

			RefreshButton.Text = parseLine( l, 82179, 77127 );
			hintToolTip.SetToolTip( RefreshButton, parseLine( l, 82256, 82347 ) );

			// From this point to the end, every lookup fills a string field and nothing is put on
			// screen here. Fields such as fileLabel and companyLabel are strings assigned from
			// parseLine, not control references.
			attributeNameText = parseLine( l, 82472, 30873 );
			attributeValueText = parseLine( l, 82519, 993 );
			fileLabel = parseLine( l, 82562, 10943 );
			defaultValueText = parseLine( l, 82621, 82678 );
			minValueText = parseLine( l, 82707, 82758 );
			// Several fields share a fallback index while using different keys. Here 3865 is
			// confirmMessage's fallback only, but later 85243 serves both employeeIdText and
			// hireDateText.
			confirmMessage = parseLine( l, 82779, 3865 );
			formatText = parseLine( l, 82846, 82903 );
			fileTypeName = parseLine( l, 83010, 83083 );
			prefixText = parseLine( l, 83130, 10629 );
			oldCompanyName = parseLine( l, 83183, 83258 );
			newCompanyName = parseLine( l, 83365, 83450 );
			ItemName = parseLine( l, 83511, 19356 );
			DialogTitle = parseLine( l, 83562, 83629 );
			CompanyName = parseLine( l, 83674, 83737 );
			clientName = parseLine( l, 83875, 83938 );
			closeLabelText = parseLine( l, 84102, 84207 );
			companyLabel = parseLine( l, 84371, 76849 );
			clientLabel = parseLine( l, 84424, 36262 );
			descriptionText = parseLine( l, 84475, 36198 );
			pathText = parseLine( l, 84522, 36024 );
			fileNameText = parseLine( l, 84573, 12690 );
			footerText = parseLine( l, 84634, 84689 );
			emailText = parseLine( l, 84708, 366 );
			websiteText = parseLine( l, 84787, 366 );
			faxText = parseLine( l, 84858, 5686 );
			contactPersonText = parseLine( l, 84943, 5686 );
			departmentText = parseLine( l, 85020, 5798 );
			jobTitleText = parseLine( l, 85097, 5798 );
			// employeeIdText and hireDateText differ only in their key index, 85166 versus 85266,
			// so they can differ only where Translate finds something for their keys.
			employeeIdText = parseLine( l, 85166, 85243 );
			hireDateText = parseLine( l, 85266, 85243 );
			salaryText = parseLine( l, 85335, 85412 );
			managerNameText = parseLine( l, 85335, 85412 );
			projectNameText = parseLine( l, 85435, 52697 );
			taskNameText = parseLine( l, 85518, 1 );
			milestoneText = parseLine( l, 85593, 85674 );
			noteText = parseLine( l, 85701, 85674 );
			commentaryText = parseLine( l, 85774, 85855 );
			referenceText = parseLine( l, 85872, 85855 );
			elementKind = parseLine( l, 85953, 11177 );
			headerText = parseLine( l, 86030, 65145 );
			iconPathText = parseLine( l, 86085, 86162 );
			templatePathText = parseLine( l, 86171, 76849 );
			schemaPathText = parseLine( l, 86248, 86325 );
			versionText = parseLine( l, 86334, 36929 );
			authorText = parseLine( l, 86419, 86504 );
			createdDateText = parseLine( l, 86513, 86598 );
			modifiedDateText = parseLine( l, 86617, 86702 );
			keywordText = parseLine( l, 86721, 86806 );
			categoryText = parseLine( l, 86825, 86906 );
			groupText = parseLine( l, 86931, 87016 );
			ownerText = parseLine( l, 87041, 87128 );
			labelPrefixText = parseLine( l, 87147, 87222 );
			labelSuffixText = parseLine( l, 87229, 87304 );
			tooltipText = parseLine( l, 87317, 87396 );
			errorText = parseLine( l, 87407, 87476 );
			warningText = parseLine( l, 87521, 87590 );
			infoText = parseLine( l, 87637, 86325 );
			statusText = parseLine( l, 87706, 36929 );
			resultText = parseLine( l, 87783, 86504 );
			outputText = parseLine( l, 87860, 87937 );
			inputText = parseLine( l, 87966, 88043 );
			searchText = parseLine( l, 88072, 88149 );
			filterText = parseLine( l, 88178, 88251 );
			sortText = parseLine( l, 88302, 87016 );
			groupKeyText = parseLine( l, 88379, 87128 );
			parentKeyText = parseLine( l, 88458, 87222 );
			childKeyText = parseLine( l, 88525, 87304 );
			rootNodeText = parseLine( l, 88592, 88663 );
			leafNodeText = parseLine( l, 88690, 88771 );
			selectedNodeText = parseLine( l, 88810, 88879 );
			// Key indices jump here, from 88810 to 89331, while still rising. The fallback 89400
			// is also used by no other field.
			draftNameText = parseLine( l, 89331, 89400 );
			backupPathText = parseLine( l, 89636, 36642 );
			exportPathText = parseLine( l, 89719, 89800 );
			importPathText = parseLine( l, 89819, 89908 );
			logPathText = parseLine( l, 89923, 17050 );
			cacheKeyText = parseLine( l, 90014, 90105 );
			sessionKeyText = parseLine( l, 90124, 90215 );
			userNameText = parseLine( l, 90234, 86598 );
			displayNameText = parseLine( l, 90325, 86702 );
			localeText = parseLine( l, 90416, 86806 );
			themeText = parseLine( l, 90507, 86906 );
			fontNameText = parseLine( l, 90594, 87016 );
			colorText = parseLine( l, 90685, 87128 );
			sizeText = parseLine( l, 90766, 87222 );
			widthText = parseLine( l, 90847, 87304 );
			heightText = parseLine( l, 90928, 87396 );
			xOffsetText = parseLine( l, 91013, 91088 );
			yOffsetText = parseLine( l, 91133, 91206 );
			zOffsetText = parseLine( l, 91261, 91342 );
			rotationText = parseLine( l, 91377, 91460 );
			// This line starts another run that reuses the fallback indices 36929, 86504, 87937,
			// 88043 and 88149. The same run appears for versionText through the style fields and
			// again for okText, renameText and copyText. Changing one of those packed entries
			// changes the fallback of every field that points at it.
			scaleText = parseLine( l, 91525, 36929 );
			opacityText = parseLine( l, 91608, 86504 );
			lineStyleText = parseLine( l, 91691, 87937 );
			fillStyleText = parseLine( l, 91774, 88043 );
			borderStyleText = parseLine( l, 91857, 88149 );
			shapeText = parseLine( l, 91940, 92019 );
			gridText = parseLine( l, 92072, 87016 );
			columnText = parseLine( l, 92155, 87128 );
			rowText = parseLine( l, 92228, 87222 );
			cellText = parseLine( l, 92301, 87304 );
			headerCellText = parseLine( l, 92374, 88663 );
			footerCellText = parseLine( l, 92451, 92530 );
			dataCellText = parseLine( l, 92567, 92650 );
			emptyCellText = parseLine( l, 92763, 92828 );
			// The null, true and false value texts each have their own fallback index. Other lines
			// here, like yesText, borrow an index first used elsewhere, such as 89908 from
			// importPathText.
			nullValueText = parseLine( l, 93010, 93083 );
			trueValueText = parseLine( l, 93128, 93213 );
			falseValueText = parseLine( l, 93280, 93357 );
			yesText = parseLine( l, 93392, 89908 );
			noText = parseLine( l, 93477, 93532 );
			okText = parseLine( l, 93561, 36929 );
			cancelText = parseLine( l, 93648, 86504 );
			browseText = parseLine( l, 93735, 86598 );
			helpText = parseLine( l, 93822, 86702 );
			refreshText = parseLine( l, 93909, 86806 );
			addText = parseLine( l, 93996, 86906 );
			removeText = parseLine( l, 94079, 87016 );
			moveUpText = parseLine( l, 94166, 87128 );
			moveDownText = parseLine( l, 94243, 87222 );
			saveText = parseLine( l, 94320, 87304 );
			resetText = parseLine( l, 94397, 87396 );
			loadText = parseLine( l, 94478, 94555 );
			deleteText = parseLine( l, 94590, 94659 );
			renameText = parseLine( l, 94688, 36929 );
			copyText = parseLine( l, 94767, 86504 );
			pasteText = parseLine( l, 94846, 87937 );
			undoText = parseLine( l, 94925, 88043 );
			redoText = parseLine( l, 95004, 88149 );
			exitText = parseLine( l, 95083, 95158 );
			startText = parseLine( l, 95211, 87016 );
			stopText = parseLine( l, 95290, 87128 );
			pauseText = parseLine( l, 95359, 87222 );
			continueText = parseLine( l, 95428, 87304 );
			previousText = parseLine( l, 95497, 95570 );
			nextText = parseLine( l, 95607, 95682 );
			firstText = parseLine( l, 95715, 95790 );
			lastText = parseLine( l, 95958, 96049 );
			// The page texts fall back on 36983 and 36992, indices used nowhere else in this
			// method.
			pageNumberText = parseLine( l, 96154, 36983 );
			pageCountText = parseLine( l, 96237, 36992 );
			itemCountText = parseLine( l, 96320, 96399 );
			subtotalText = parseLine( l, 96416, 96503 );
			discountText = parseLine( l, 96530, 96623 );
			taxText = parseLine( l, 96644, 86325 );
			feeText = parseLine( l, 96727, 5958 );
			priceText = parseLine( l, 96814, 20069 );
			quantityText = parseLine( l, 96887, 20285 );
			unitPriceText = parseLine( l, 96962, 6024 );
			lineTotalText = parseLine( l, 97043, 97130 );
			invoiceNumberText = parseLine( l, 97157, 97232 );
			customerAddressText = parseLine( l, 97273, 5686 );
			customerPhoneText = parseLine( l, 97352, 22436 );
			customerEmailText = parseLine( l, 97423, 6424 );
			vendorNameText = parseLine( l, 97496, 97579 );
			customerNameText = parseLine( l, 97606, 96623 );
			totalText = parseLine( l, 97679, 5988 );
			feeText = parseLine( l, 96727, 5958 );
			vendorAddressText = parseLine( l, 97760, 5920 );
			vendorPhoneText = parseLine( l, 97837, 5880 );
			vendorEmailText = parseLine( l, 97914, 98001 );
			productCodeText = parseLine( l, 98014, 98089 );
			productNameText = parseLine( l, 98132, 98207 );
			productDescriptionText = parseLine( l, 98250, 98321 );
			productBrandText = parseLine( l, 98370, 98449 );
			productModelText = parseLine( l, 98476, 96623 );
			productSerialText = parseLine( l, 98561, 86325 );
			productColorText = parseLine( l, 98636, 98701 );
			productSizeText = parseLine( l, 98746, 98813 );
			productMaterialText = parseLine( l, 98858, 98931 );
			productOriginText = parseLine( l, 98960, 99039 );
			productWarrantyText = parseLine( l, 99070, 99137 );
			stockLevelText = parseLine( l, 99184, 99255 );
			reorderLevelText = parseLine( l, 99282, 99345 );
			supplierNameText = parseLine( l, 99364, 99429 );
			supplierCodeText = parseLine( l, 99450, 99525 );
			productNotesText = parseLine( l, 99552, 96623 );
			productCategoryText = parseLine( l, 99617, 5988 );
			productWeightText = parseLine( l, 99690, 5958 );
			shipmentDateText = parseLine( l, 99769, 5920 );
			deliveryDateText = parseLine( l, 99838, 5880 );
			dueDateText = parseLine( l, 99907, 99986 );
			paidDateText = parseLine( l, 100023, 100102 );
			startDateText = parseLine( l, 100139, 100218 );
			endDateText = parseLine( l, 100374, 100469 );
			// Most of the payment and card fields that follow pair a new key with a fallback index
			// used nowhere else in the method. accountNumberText uses index 16 and
			// routingNumberText uses 53242.
			paymentMethodText = parseLine( l, 100635, 51637 );
			paymentStatusText = parseLine( l, 100720, 6494 );
			bankNameText = parseLine( l, 100797, 100876 );
			accountNumberText = parseLine( l, 100891, 16 );
			routingNumberText = parseLine( l, 100970, 53242 );
			cardNumberText = parseLine( l, 101049, 53200 );
			cardExpiryText = parseLine( l, 101128, 101223 );
			cardHolderText = parseLine( l, 101244, 101321 );
			securityCodeText = parseLine( l, 101563, 101632 );
			billingAddressText = parseLine( l, 101892, 101963 );
			shippingAddressText = parseLine( l, 102095, 102166 );
			// The address fields from country down to apartment each use a separate key and
			// fallback pair. None shares a default with another line.
			countryText = parseLine( l, 102245, 102316 );
			stateProvinceText = parseLine( l, 102500, 102571 );
			cityText = parseLine( l, 102592, 102679 );
			postalCodeText = parseLine( l, 102718, 102807 );
			streetText = parseLine( l, 102840, 102921 );
			houseNumberText = parseLine( l, 102932, 103003 );
			apartmentText = parseLine( l, 103012, 103085 );
			phoneText = parseLine( l, 103136, 103199 );
			linkText = parseLine( l, 103260, 103343 );
			tagText = parseLine( l, 103366, 103451 );
			versionNoteText = parseLine( l, 103476, 103551 );
			changeLogText = parseLine( l, 103590, 103667 );

			// Closes the section opened at the start of the method. Any log output written between
			// the two LogSection calls belongs to this localization pass.
			Translator.LogSection( StringTable.EmbeddedStrings.ReadPackedString( 103708 ) );
		}
	}
}
