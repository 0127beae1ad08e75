#region Namespaces
using BIMStandardsManager.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Document = Autodesk.Revit.DB.Document;
using OurResManager;

#endregion

namespace BIMStandardsManager
{
	/// <summary>
	/// Encapsulates a Revit document and provides utility methods
	/// for interacting with the document within the context of the plug-in.
	/// </summary>
	public class RevitDocument : CADModel
	{
		private Document _document;
		private UIApplication _app;
		private List<View> _allViews;
		private List<Level> _sortedLevels;
		private IFeedbackPresenter _presenter;
		private bool _isFamily;
		private bool _isEmbeddedFamily;
		private RevitDocument _parentDocument;
		private Int32 _id;

		/// <summary>
		/// Gets the document name
		/// </summary>
		public String Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Gets the document full path
		/// </summary>
		public String Location
		{
			get { return _location; }
		}

		public String FullPath
		{
			// The name is taken from the document title rather than the file name on disk, so this
			// path can differ from Location.
			get { return string.IsNullOrEmpty(_location) ? _name : Path.Combine(Path.GetDirectoryName(_location), _name); }
		}

		/// <summary>
		/// Gets or sets the feedback presenter that will be used by
		/// the Revit documents.
		/// </summary>
		public IFeedbackPresenter Presenter
		{
			get
			{
				return _presenter;
			}
			set
			{
				_presenter = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the document is a family
		/// </summary>
		public bool IsFamily
		{
			get { return _isFamily; }
		}

		/// <summary>
		/// Gets a value indicating whether the document is an embedded family
		/// </summary>
		public bool IsEmbeddedFamily
		{
			get { return _isEmbeddedFamily; }
		}

		/// <summary>
		/// Gets the RevitDocuemnt that contains this family as an embedded doc
		/// </summary>
		public RevitDocument ParentDocument
		{
			get { return _parentDocument; }
		}

		/// <summary>
		/// Gets the numeric ID for this document
		/// </summary>
		public int Id
		{
			get { return _id; }
		}
		/// <summary>
		/// Gets the family object if this Document was edited from a family,null otherwise
		/// this should only be non-null for embedded families
		/// </summary>
		public Family OwnerFamily
		{
			get
			{
				if (!_document.IsFamilyDocument) return null;
				return _document.OwnerFamily;

			}
		}


		public RevitDocument(Document doc, UIApplication app)
		{
			_document = doc;
			_app = app;
			_name = doc.Title;
			_location = doc.PathName;
			_isFamily = doc.IsFamilyDocument;
			// The Id comes from the hash of the title, so two documents with the same title get
			// the same Id, and Session keys family results by it.
			_id = _name.GetHashCode();
		}

		public RevitDocument(Document doc, UIApplication app, RevitDocument parent)
			: this(doc, app)
		{
			// This is the only constructor that marks a document as an embedded family and links
			// it to its parent.
			_isEmbeddedFamily = true;
			_parentDocument = parent;
		}

		public Document GetRevitDoc()
		{
			return _document;
		}

		/// <summary>
		/// Needed to unblock the document from Revit
		/// </summary>
		public void ClearRevitDoc()
		{
			// After this call, most members read _document and throw; ShowElement and
			// ResetActiveViewZoom check for null and do nothing instead.
			_document = null;
			_allViews = null;
			_sortedLevels = null;
		}

		public void ShowElement(Int32 id)
		{
			if (_document == null)
				return;   //  exit without doing anything if you have no revit document, or the _document is not found any longer
			ElementId eIdent = new ElementId(id);
			Element ele = _document.GetElement(eIdent);
			if (ele != null)
			{
				UIDocument uidoc = new UIDocument(_document);
				uidoc.ShowElements(eIdent);

				// A text note gets extra handling: its view is shown as well, and the user is told
				// the note's model coordinates.
				if (ele is TextNote)
				{
					TextNote tn = ele as TextNote;
					View textNoteView = FindViewContaning(id);
					string cantZoomMessage = CommonResources.String_TheTextNoteCannotBeZoomedBecauseOfRevitAPILimitations;
					// try to show it
					if (textNoteView != null)
					{
						// This zooms to the contents of the whole view that holds the note.
						uidoc.ShowElements(FilterHelper.GetElementsFromDocView(_document, textNoteView));
						cantZoomMessage += string.Format(CommonResources.String_ItDoesExistInView, textNoteView.Name);
						// as an alternate solution, could force a short curve in model space to view in the vicinity of the point
						// in the text note
						testShowLocation(textNoteView, tn.Coord, tn.Width);
					}
					// The coordinates are reported whether or not a view holding the note was
					// found.
					cantZoomMessage += string.Format(CommonResources.String_TheCoordinatesAreFromTheModelOrigin, tn.Coord.X, tn.Coord.Y, tn.Coord.Z);
					if (_presenter != null)
					{
						_presenter.ShowMessage(cantZoomMessage, CommonResources.String_TextNoteZoomIssue);
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating is the model document uses the metric
		/// measurement system.
		/// </summary>
		/// <returns></returns>
		public bool IsMetricUnits()
		{
			return _document.DisplayUnitSystem == DisplayUnit.METRIC;
		}

		public void ResetActiveViewZoom()
		{
			// exit without doing anything if the revit document goes away because you hit close (before it could be detected)
			if (_document == null)
				return;
			if (_document.ActiveView != null)
			{
				UIDocument uidoc = new UIDocument(_document);
				uidoc.ShowElements(FilterHelper.GetElementsFromDocView(_document, _document.ActiveView));
			}
		}

		public List<Element> GetElementsByType(Type t)
		{
			return FilterHelper.FilterOut(_document, t);
		}

		/// <summary>
		/// Gets a list of all elements in the document that are a view, excludes templates.
		/// </summary>
		/// <returns></returns>
		public List<View> GetAllViews()
		{
			// The list is filled on first use and cached until ClearRevitDoc resets it.
			if (_allViews == null)
				getAllViewsFromModel();
			return _allViews;
		}

		public List<Level> GetSortedLevels()
		{
			if (_sortedLevels == null)
				getSortedLevelsFromModel();
			return _sortedLevels;
		}


		public string GetElementName(Element e)
		{
			try
			{
				// Reading the Name of some elements can throw, so the fallback puts "???" in its
				// place.
				return string.Format("{0}: {1} ({2})", e.GetType().Name, e.Name, e.Id.IntegerValue);
			}
			catch (Exception)
			{
				return string.Format("{0}: {1} ({2})", e.GetType().Name, "???", e.Id.IntegerValue);
			}
		}

		public Element GetElementById(int id)
		{
			ElementId eid = new ElementId(id);
			return _document.GetElement(eid);
		}

		/// <summary>
		/// Function returns an array of the plan views for the level identified by the plantopology. (plannames and levelnames do not have to line up for this to work)
		/// </summary>
		/// <param name="topo"></param>
		/// <param name="viewType"></param>
		/// <returns></returns>
		public View[] GetViewsMatchingTopology(PlanTopology topo, ViewType viewType)
		{
			var allviews = this.GetAllViews();
			List<View> targetViews = new List<View>();
			foreach (var view in allviews)
			{
				if (view.ViewType == viewType)
				{
					Level viewLevel = view.GenLevel;
					// we also want to check the phase here
					if (viewLevel != null && viewLevel.Id.IntegerValue == topo.Level.Id.IntegerValue)
					{
						Parameter phaseParam = view.get_Parameter(BuiltInParameter.VIEW_PHASE);
						if (phaseParam != null)
						{
							ElementId phaseID = phaseParam.AsElementId();
							Phase viewPhase = _document.GetElement(phaseID) as Phase;
							if (viewPhase != null)
							{
								if (viewPhase.Id.IntegerValue == topo.Phase.Id.IntegerValue)
									targetViews.Add(view);
							}
						}
					}
				}
			}
			// Returns null rather than an empty array when no view matches, so callers must check
			// for null.
			if (targetViews.Count == 0)
				return null;
			return targetViews.ToArray();
		}

		public void Close(bool saveModified)
		{
			_document.Close(saveModified);
		}


		public bool IsElementInView(View view, Element test)
		{
			ElementSet elems = FilterHelper.GetElementsFromDocView(_document, view);
			return elems.Contains(test);
		}

		public bool ViewContainsType(View view, Type elemType)
		{
			foreach (var el in FilterHelper.GetElementsFromDocView(_document, view))
			{
				if (el.GetType() == elemType)
					return true;
			}
			return false;
		}

		/// <summary>
		/// This function finds all the planTopologies that have at least one room.
		/// </summary>
		/// <returns>null if no planTopologies OR no planTopologies have rooms in model, or this is the Revit room container.  returns the array of plantopologies that match otherwise</returns>
		public PlanTopologyInfo[] GetPlanTopologiesWithRooms()
		{
			List<PlanTopologyInfo> topos = new List<PlanTopologyInfo>();
			// A document with no saved path skips the transmission-data check.
			if (_document.PathName != "")
			{
				ModelPath model = ModelPathUtils.ConvertUserVisiblePathToModelPath(_document.PathName);
				TransmissionData td = null;
				try
				{
					td = TransmissionData.ReadTransmissionData(model);
				}
				catch (Exception)
				{

				}
				if (td != null)
				{
					var links = td.GetAllExternalFileReferenceIds();
					// this is the name of the room container document or the revit link.  in those cases there will never be a planTopology.
					if (links.Count < 2)
						return topos.ToArray();
				}
			}

			// Reading plan topologies from a linked document is refused here.
			if (_document.IsLinked)
				throw new System.InvalidOperationException("Trying to access PlanTopology in linked document, it is not supported.");

			Transaction t = null;

			// the new workaround -  this prevents an annoying popup from appearing
			t = new Transaction(_document, "workaround");
			t.Start();

			PlanTopologySetIterator ptIterator = _document.PlanTopologies.ForwardIterator();
			while (ptIterator.MoveNext())
			{
				PlanTopology pt = ptIterator.Current as PlanTopology;
				try
				{
					// A topology whose room query throws is skipped, and the loop moves on to the
					// next one.
					if (pt != null
						&& pt.GetRoomIds() != null 
						&& pt.GetRoomIds().Count > 0)
						topos.Add(new PlanTopologyInfo(pt.Level, pt.Phase));
				}
				catch (Exception)
				{

				}
			}
			if (t != null && t.HasStarted())
			{
				t.RollBack();
				t.Dispose();
				t = null;
			}

			// Returns null when nothing matched, unlike the empty array returned for link
			// documents above.
			if (topos.Count == 0)
				return null;
			return topos.ToArray();
		}

		/// <summary>
		/// Hackyway to get to the storage type for that parameter, we cannot process storage type because we pass bip.
		/// </summary>
		/// <param name="bip"></param>
		/// <returns></returns>
		public string GetParameterStorageType(BuiltInParameter bip)
		{
			try
			{
				StorageType st = _document.get_TypeOfStorage(bip);
				return st.ToString().ToUpper();
			}
			catch
			{
				// Any failure to resolve the storage type comes back as "UNKNOWN" instead of an
				// exception.
				return "UNKNOWN";
			}
		}

		/// <summary>
		/// Used to access the document for a family
		/// </summary>
		/// <param name="fam"></param>
		/// <returns>This must be an embedded family, as .EditFamily was invoked</returns>
		public RevitDocument EditFamily(Family fam)
		{
			string catString = fam.FamilyCategory.Name;
			// A negative category id means a built-in category, so its enum name is added to the
			// logged text.
			if (fam.FamilyCategory.Id.IntegerValue < 0)
				catString += "/" + ((BuiltInCategory)fam.FamilyCategory.Id.IntegerValue).ToString();
			try
			{
				// Opens the family for editing in a new document. The result is wrapped as an
				// embedded family whose parent is this document.
				Document result = _document.EditFamily(fam);
				RevitDocument rdoc = new RevitDocument(result, _app, this);

				return rdoc;
			}
			catch (Autodesk.Revit.Exceptions.ApplicationException e)
			{
				Logging.WriteLog("Unable to edit/load Family: " + fam.Name + " Category: " + catString + " - Exception: " + e.GetType().Name + ": " + e.Message);
				Logging.WriteLog("  [internal info: " + e.FunctionId.File + "/" + e.FunctionId.Function + "/Line #" + e.FunctionId.Line + "]");
			}
			catch (Exception e)
			{
				Logging.WriteLog("Unable to edit/load Family: " + fam.Name + " Category: " + catString + " - Exception: " + e.GetType().Name + ": " + e.Message);
			}
			// Returns null on any failure, after logging it; callers must check for null.
			return null;
		}

		/// <summary>
		/// Use to retrieve a list of the project parameter names
		/// </summary>
		/// <returns></returns>
		public String[] GetProjectParameters()
		{
			List<String> result = new List<string>();
			// Returns null, not an empty array, when there is no project information or it has no
			// parameters.
			if (_document.ProjectInformation == null || _document.ProjectInformation.Parameters.Size == 0)
				return null;
			foreach (Parameter p in _document.ProjectInformation.Parameters)
			{
				result.Add(p.Definition.Name);
			}
			result.Sort();
			return result.ToArray();
		}

		/// <summary>
		/// Populates the list of all views.
		/// </summary>
		private void getAllViewsFromModel()
		{
			_allViews = FilterHelper.FilterOut<View>(_document);
			_allViews.RemoveAll(v => v.IsTemplate);// exclude template views
		}

		private void getSortedLevelsFromModel()
		{
			_sortedLevels = FilterHelper.FilterOut<Level>(_document);
			// Levels are sorted by ascending elevation.
			_sortedLevels.Sort(compareLevelsByElevation);
		}

		private int compareLevelsByElevation(Level level1, Level level2)
		{
			return level1.Elevation.CompareTo(level2.Elevation);
		}


		/**
		 * 
		 * The following is code used by the Active View Zoom/Pan
		 * to programatically navigate the Revit UI.
		 * 
		 */

		/// <summary>
		/// Determines is a specfied element id is part of a specified view.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="eid"></param>
		/// <returns></returns>
		private bool viewContainsId(View view, int eid)
		{
			foreach (Element e in FilterHelper.GetElementsFromDocView(_document, view))
			{
				if (e.Id.IntegerValue == eid)
					return true;
			}
			return false;
		}

		
		/// <summary>
		/// This code is an attempt at making the Text Note display work. It purposely
		/// fails and leaves artifacts (by design) in the html report. A better
		/// approach would be to make a detail line up/sw 45 degrees and have its length
		/// equal the max width of the text note in the view.
		/// </summary>
		/// <param name="view"></param>
		/// <param name="point"></param>
		/// <param name="width"></param>
		private void testShowLocation(View view, XYZ point, double width)
		{
			bool generate3DCurve = true;
			Transaction t = null;
			SubTransaction st = null;
			try
			{
				t = new Transaction(_document, "TestShowLocation");
				t.Start();
			}
			catch
			{
				t = null;
				st = new SubTransaction(_document);
				st.Start();
			}
			try
			{
				// we want the rule along the direction of the view itself
				// so a rule between 5 and 10 feet long should capture a text note
				// from the photographers' view.
				XYZ pointEnd1 = null;
				XYZ pointEnd2 = null;
				if (generate3DCurve)
				{
					// form the curve along the diagonal of the right and upper direction so it should always 
					// be viewable from the plan/elevation/section view.
					XYZ diagVector = view.UpDirection.Add(view.RightDirection);
					XYZ diagVector2 = diagVector.Negate();
					pointEnd1 = point.Add(diagVector.Normalize().Multiply(width));
					pointEnd2 = point.Add(diagVector2.Normalize().Multiply(width));
				}
				else
				{
					pointEnd1 = point;
					pointEnd2 = point.Add(view.RightDirection.Normalize().Multiply(width));
				}

				Line locAxis = Line.CreateBound(pointEnd1, pointEnd2);
				Plane tmpPlane = Plane.Create(new Frame(point, view.UpDirection, view.RightDirection, view.UpDirection.CrossProduct(view.RightDirection)));

				// Create a SketchPlane in current document
				SketchPlane sketch = SketchPlane.Create(_document, tmpPlane);


				// The detail curve is created only so the view can be shown around it. It is
				// always rolled back afterwards, on success and on failure.
				DetailCurve dc = _document.Create.NewDetailCurve(view, locAxis);
				UIDocument dispDoc = new UIDocument(_document);
				dispDoc.ShowElements(dc);

				if (t != null && t.HasStarted())
				{
					t.RollBack();
					t.Dispose();
					t = null;
				}
				if (st != null && st.HasStarted())
				{
					st.RollBack();
					st.Dispose();
					st = null;
				}
			}
			catch 
			{
				if (t != null && t.HasStarted())
				{
					t.RollBack();
					t.Dispose();
					t = null;
				}
				if (st != null && st.HasStarted())
				{
					st.RollBack();
					st.Dispose();
					st = null;
				}
			}
		}

		/// <summary>
		/// This code is an attempt at making the Text Note display work. It purposely
		/// fails and leaves artifacts (by design) in the html report.
		/// </summary>
		/// <returns></returns>
		private List<Element> FindViewElements()
		{
			// The candidate views come from the session's current model, not from this document.
			Document revitDoc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
			List<Element> viewportList = FilterHelper.FilterOut(revitDoc, BuiltInCategory.OST_Viewers);
			viewportList.AddRange(FilterHelper.FilterOut(revitDoc, BuiltInCategory.OST_Sheets));
			return viewportList;
		}

		/// <summary>
		/// This code is an attempt at making the Text Note display work. It purposely
		/// fails and leaves artifacts (by design) in the html report.
		/// </summary>
		/// <param name="eId"></param>
		/// <returns></returns>
		private View FindViewContaning(int eId)
		{
			Int32 activeViewId = -1;
			if (_document.ActiveView != null)
			{
				activeViewId = _document.ActiveView.Id.IntegerValue;
				if (viewContainsId(_document.ActiveView, eId))
					return _document.ActiveView;
			}
			List<Element> viewports = FindViewElements();
			foreach (Element viewElem in viewports)
			{
				View viewPort = viewElem as View;
				if (viewPort != null && viewPort.Id.IntegerValue != activeViewId && viewContainsId(viewPort, eId))
					return viewPort;
			}
			return null;
		}
	}
}
