/*
 * Builds the CPI XML document from the collected containers and writes it to a file.
 * ToNorriDorFile first sets the root id and project name, then fills the header attributes and the
 * section stubs. It then flattens the container trees into an id mapping and an object list, which
 * the object section (hierarchy, materials, properties) and the object data section (points per
 * object) both use. CreateIDMapping must run before CreateObjectSection, because it sets the
 * materials field that section reads. Containers are kept in a HashSet, so the output follows the
 * set's enumeration order.
 */
using Autodesk.AutoCAD.ApplicationServices;
using NORRIDOR.Model.Export;
using NORRIDOR.Schema;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;


namespace NORRIDOR.Model.Common
{
  /// <summary>
  /// Object which holds cpi object structure
  /// </summary>
  public class CpiContainerFile
  {
    /// <summary>
    /// Only top-level containers go here; nested ones are reached through SubContainers.
    /// CpiContainer does not override equality, so adding the same instance twice keeps it once.
    /// </summary>
    public ISet<CpiContainer> Containers { get; }
    private string Filename { get; set; }

    private int RootID { get; set; }

    private materialSection materials { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public CpiContainerFile()
    {
      this.Containers = new HashSet<CpiContainer>();
    }
    public void Add(CpiContainer c)
    {
      this.Containers.Add(c);
    }

    public void ToNorriDorFile(FileInfo filePath, String Version, ExportModel Model)
    {

      objects cpiobjects = new objects();

      List<CpiObject> CpiObjects = new List<CpiObject>();


      // Each export call takes a fresh value from the static counter in CpiId.
      RootID = CpiId.GetId();
      Filename = Model.DrawingName; //Filename must be first without the .norridor

      CreateObjectsAttributes(cpiobjects, Version);
      CreateContent(cpiobjects);

      // Returns every object of every tree in walk order and sets materials as a side effect.
      CpiObjects = CreateIDMapping(cpiobjects);
      CreateObjectSection(cpiobjects, CpiObjects, Model);
      CreateObjectDataSection(cpiobjects, CpiObjects);

      var ns = new XmlSerializerNamespaces(new[] { new XmlQualifiedName("xsi", "http://www.w3.org/2001/XMLSchema-instance") });

      var serializer = new XmlSerializer(typeof(objects));
      try
      {

        string path = filePath.FullName;

        // Create with options
        var settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = false;
        settings.IndentChars = "\t";

        // XmlWriter.Create creates the file at path or overwrites it.
        using (var writer = XmlWriter.Create(path, settings))
        {

          serializer.Serialize(writer, cpiobjects, ns);
        }

      }
      catch (Exception)
      {
        throw;
      }

    }
    private void CreateObjectsAttributes(objects cpiobjects, String CpiVersionNumber)
    {

      Version acadVersion = Application.Version;
      // Keeps the title text before the first '-' minus one more character, so "Civil 3D -
      // [A.dwg]" gives "Civil 3D". With no '-' the whole title is kept, and with '-' at index 0 it
      // is kept as well.
      string versionString = Application.MainWindow.Text;


      cpiobjects.projectID = this.Filename;

      cpiobjects.createdBy = "[NORRIDOR-Civil3D-PlugIn][" + CpiVersionNumber + ", CPI V1.6]";

      int index = versionString.IndexOf('-');
      if (index > 0)
        versionString = versionString.Substring(0, index - 1);

      cpiobjects.sourceApp = "[" + versionString + "][" + acadVersion.ToString() + "]";
      cpiobjects.sourceAppKey = "c3d";
      cpiobjects.sourceFormat = "dwg";

      // This is local time.
      cpiobjects.created = DateTime.Now;

      cpiobjects.cpiversion = "1.6";

      cpiobjects.SchemaLocation = "CPI-Objects.xsd";
    }

    private void CreateContent(objects cpiobjects)
    {
      content cpicontent = new content();

      section[] cpisections = null;

      // Two empty sections announce that the document has an object section and an object data
      // section.
      cpisections = new List<section>() {
                new section(){name=sectionType.objectSection},
                new section(){name=sectionType.objectDataSection}
                }.ToArray();

      cpicontent.section = cpisections;

      cpiobjects.content = cpicontent;
    }

    /// <summary>
    /// The mapping starts with root id → file name. For each top-level container it then adds the
    /// container's objects, then its subtree, and only then its own id, whereas ReadContainer adds
    /// the id first.
    /// </summary>
    private List<CpiObject> CreateIDMapping(objects cpiobjects)
    {
      List<IDMappingID> cpiIDslist = new List<IDMappingID>();
      cpiIDslist.Add(new IDMappingID() { k = Convert.ToUInt64(this.RootID), v = this.Filename });


      List<CpiObject> cpiObjects = new List<CpiObject>();

      foreach (CpiContainer item in this.Containers)
      {
        if (item.HasObjects)
        {
          this.AddObjectsID(item, cpiIDslist, cpiObjects);

        }

        if (item.HasSubContainers)
        {
          this.ReadContainer(item.SubContainers, cpiIDslist, cpiObjects);
        }

        if (item.HasIdToAdd)
        {
          cpiIDslist.Add(new IDMappingID() { k = (ulong)item.Id, v = item.CivilId });
        }

      }

      // Needs the complete object list, so it runs after the walk. The result is kept for
      // CreateObjectSection.
      materials = CpiObject.GetMaterialSection(cpiObjects, cpiIDslist);

      cpiobjects.IDMapping = new IDMapping() { ID = cpiIDslist.ToArray() };


      return cpiObjects;
    }

    private void AddObjectsID(CpiContainer container, List<IDMappingID> IDlist, List<CpiObject> Cpiobjects)
    {
      foreach (var item in container.Objects)
      {

        // Pairs the object's CPI id with its Civil 3D id.
        IDlist.Add(new IDMappingID() { k = Convert.ToUInt64(item.CpiObjectID), v = item.Civi3DObjectlID });

        Cpiobjects.Add(item);
      }

    }


    /// <summary>
    /// A container's id comes before its objects' ids, and its subcontainers are read after its
    /// objects, so their objects and ids enter the mapping and the object list too.
    /// </summary>
    private void ReadContainer(List<CpiContainer> containers, List<IDMappingID> IDlist, List<CpiObject> Cpiobjects)
    {
      foreach (var item in containers)
      {
        if (item.HasIdToAdd)
        {
          IDlist.Add(new IDMappingID() { k = Convert.ToUInt64(item.Id), v = item.CivilId });
        }

        if (item.HasObjects)
        {
          this.AddObjectsID(item, IDlist, Cpiobjects);
        }
        if (item.HasSubContainers)
        {
          this.ReadContainer(item.SubContainers, IDlist, Cpiobjects);
        }

      }
    }

    private void CreateObjectSection(objects cpiobjects, List<CpiObject> Cpiobjects, ExportModel Model)
    {
      objectSection cpiobjectsection = new objectSection();
      cpiobjectsection.unit = "m";
      cpiobjectsection.materialSection = materials;

      // The reference point's translation is written once, on the root container.
      string translation = Model.ReferencePoint.GetTranslationString();

      rootContainer cpirootcontainer = new rootContainer
      {
        ID = this.RootID.ToString(),
        name = "Root",
        vTrans = translation
      };

      cpirootcontainer.container = CreateSubContainers(this.Containers);

      cpiobjectsection.rootContainer = new[] { cpirootcontainer };

      propertySection cpipropertysection = new propertySection();



      // Object properties come first, and container properties are appended after them.
      var ContainerPlusObjectProperties = CpiObject.GetCpiProperties(Cpiobjects);

      AddContainersProperties(ContainerPlusObjectProperties);
      //including container properties


      cpipropertysection.property = ContainerPlusObjectProperties.ToArray();


      cpiobjectsection.propertySection = cpipropertysection;
      cpiobjects.objectSection = cpiobjectsection;

    }

    private void AddObjectsToContainer(container cpicontainer, List<CpiObject> Cpiobjects)
    {
      var list = new List<object3D>();
      foreach (var item in Cpiobjects)
      {
        // Unnamed objects are named and the name is written back, so id 42 becomes "Item.42" on
        // the CpiObject itself.
        if (item.CpiObjectName == null)
        {
          item.CpiObjectName = "Item." + item.CpiObjectID.ToString();
        }
        var cpiobject = new object3D() { ID = item.CpiObjectID.ToString(), name = item.CpiObjectName, matID = item.CPIMaterialID };

        list.Add(cpiobject);
      }

      // With no objects, object3D stays null and no object elements are written.
      if (list.Count > 0)
        cpicontainer.object3D = list.ToArray();
    }

    private container[] CreateSubContainers(IEnumerable<CpiContainer> containerList)
    {
      List<container> list = new List<container>();
      foreach (var item in containerList)
      {
        container cpicontainer = new container() { ID = item.Id.ToString(), name = item.Name, composite = item.IsComposite };

        // Containers with neither objects nor subcontainers are left out of the hierarchy. Their
        // ids and properties are still written by CreateIDMapping and AddContainersProperties. A
        // container whose children are all empty is kept with an empty child array.
        if (item.HasObjects || item.HasSubContainers)
        {

          if (item.HasObjects)
            this.AddObjectsToContainer(cpicontainer, item.Objects);

          if (item.HasSubContainers)
            cpicontainer.container1 = CreateSubContainers(item.SubContainers);

          list.Add(cpicontainer);

        }
      }

      return list.ToArray();

    }

    private void CreateObjectDataSection(objects cpiobjects, List<CpiObject> CpiObjects)
    {

      CancellationTokenSource _cv = new CancellationTokenSource();
      objectDataSection cpiobjectdatasection = new objectDataSection();



      var data3dlist = new ConcurrentBag<objectDataSectionData3D>();

      var sw = Stopwatch.StartNew();

      try
      {

        // Objects are processed in parallel, so data3D order need not match the object list.
        // GetPoints runs before GetCpiPointsArray for each object. An exception in any iteration
        // comes out of Parallel.ForEach as an AggregateException and is rethrown.
        var result = Parallel.ForEach(CpiObjects, (obj) =>
        {
          obj.GetPoints();
          p[] p = obj.GetCpiPointsArray();

          object[] items = obj.GetItems();

          data3dlist.Add(new objectDataSectionData3D() { refID = obj.CpiObjectID.ToString(), p = p, Items = items });
        }
        );

      }
      catch
      {
        throw;
      }

      finally
      {
        _cv.Dispose();
      }

      cpiobjectdatasection.data3D = data3dlist.ToArray();
      cpiobjects.objectDataSection = cpiobjectdatasection;
    }



    /// <summary>
    /// Walks the trees in the same order as the mapping: each container's own properties, then its
    /// subtree.
    /// </summary>
    public void AddContainersProperties(List<property> ContainerPlusObjectProperties)
    {
      foreach (var item in this.Containers)
      {
        if (item.HasProperties)
        {
          AddProperties(ContainerPlusObjectProperties, item);
        }

        if (item.HasSubContainers)
        {
          ReadSubContainer(item.SubContainers, ContainerPlusObjectProperties);
        }

      }
    }
    public void AddProperties(List<property> properties, CpiContainer container)
    {
      // Only reached for containers that have properties. A container with a CivilId but no
      // properties therefore gets no cpiExtID entry.
      if (!string.IsNullOrEmpty(container.CivilId))
      {
        List<string> idProp = new List<string>();
        idProp.Add(container.CivilId);
        properties.Add(new property() { name = "cpiExtID", datatype = xsType.xsstring, Text = idProp.ToArray(), refID = container.Id.ToString() });
      }
      foreach (var item in container.Properties)
      {
        var prop = new property();

        // An empty name leaves prop.name null.
        if (!string.IsNullOrEmpty(item.Name))
          prop.name = item.Name;

        // The first matching branch sets the type: text only when no double is set; a double only
        // when ValueLong is unset; else a set ValueLong, 0 included, as a long.
        if (!string.IsNullOrEmpty(item.Value) && double.IsNaN(item.ValueDouble))
        {
          // An item with an empty Value, a NaN double and a null ValueLong matches no branch and
          // is dropped.
          List<string> value = new List<string>();
          value.Add(item.Value);
          prop.datatype = xsType.xsstring;
          prop.Text = value.ToArray();
          prop.refID = container.Id.ToString();
          properties.Add(prop);
        }
        else if (!double.IsNaN(item.ValueDouble) && item.ValueLong == null)
        {
          // Only this branch writes Unit. The invariant culture keeps a decimal point, so 2.5 is
          // written as "2.5" and never "2,5". Value "x" together with ValueDouble 2.5 lands here
          // as a double.
          List<string> value = new List<string>();
          value.Add(item.ValueDouble.ToString(System.Globalization.CultureInfo.InvariantCulture));
          prop.Text = value.ToArray();
          prop.unit = item.Unit;
          prop.datatype = xsType.xsdouble;
          prop.refID = container.Id.ToString();
          properties.Add(prop);
        }
        else if (item.ValueLong != null)
        {
          List<string> value = new List<string>();
          value.Add(item.ValueLong.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
          prop.Text = value.ToArray();
          prop.datatype = xsType.xslong;
          prop.refID = container.Id.ToString();
          properties.Add(prop);
        }
      }
    }
    /// <summary>
    /// Recurses depth-first: a container's properties come before those of its subcontainers.
    /// </summary>
    private void ReadSubContainer(List<CpiContainer> containers, List<property> properties)
    {

      foreach (var item in containers)
      {
        if (item.HasProperties)
        {
          AddProperties(properties, item);
        }
        if (item.HasSubContainers)
        {
          this.ReadSubContainer(item.SubContainers, properties);

        }
      }
    }
  }
}
