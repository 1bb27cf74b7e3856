namespace VixWinLogBook
{
  /// <summary>
  /// Patient sex as read from the PATSEX header tag; Unknown (0) means not set.
  /// </summary>
  public enum PatientGender
  {
    Unknown = 0,
    Male = 1,
    Female = 2
  }

  /// <summary>
  /// Image type from the IMAGETYPE header tag, stored as Int32 in the Type column and filtered as
  /// "Type=n"; -1 in a filter stands for no type.
  /// </summary>
  public enum VxImageType
  {
    Unassigned_Unknown = 0,
    Unassigned_XRay = 1,
    Unassigned_Color = 2,
    Intraoral = 3,
    Panoramic = 4,
    Ceph = 5,
    CBCT_3D = 6
  }

  /// <summary>
  /// File format from the FILEFORMAT header tag.
  /// </summary>
  public enum VxFileFormat
  {
    Unknown = 0,
    TIF,
    TIFcompressed,
    JFIF100,
    JFIF75,
    JFIF50,
    JPG100,
    JPG75,
    JPG50
  }

  /// <summary>
  /// Projection, cast from the PROJECTION header tag (0 = Unknown, then in this order).
  /// </summary>
  public enum VxProjection
  {
    Unknown = 0,
    RR_Posterior,
    RR_Incisor,
    LL_Incisor,
    Frontal_TMJ,
    Lat_TMJ_Central,
    Stnd_Panoramic,
    Child_Panoramic,
    Orth_Dentition,
    Front_Dentition,
    Right_Jaw,
    Left_Jaw,
    Half_Orthogon_RR,
    Half_orthogon_LL,
    Frontal_Sinus,
    Right_Lat_Sinus,
    Left_Lat_Sinus,
    Density_Test,
    Limit_Edge_Path,
    Ceph_APPA_V,
    Ceph_APPA_Max,
    Ceph_LL_Max_F0,
    Ceph_LL_Max_F1,
    Ceph_LL_Max_F2,
    Ceph_LL_Max_F3,
    Ceph_LL_Max_F4,
    Ceph_LL_H_F0,
    Ceph_LL_H_F1,
    Ceph_LL_H_F2,
    Ceph_LL_H_F3,
    Ceph_LL_H_F4,
    Ceph_LL_F0,
    Ceph_LL_F1,
    Ceph_LL_F2,
    Ceph_LL_F3,
    Ceph_LL_F4,
    XRay_Alignment,
    CARPO
  }

  /// <summary>
  /// Device that made the image, cast from the IMAGESOURCE header tag: Unknown = 0,
  /// CaldavoCamera = 1, Twain = 2, DiagnoCam = 3 (not real X-rays), then the X-ray sources from 4
  /// on in this order.
  /// </summary>
  public enum VxImageSource
  {
    Unknown = 0,
    CaldavoCamera,
    Twain,
    DiagnoCam,
    Visualix_CCDS2,
    Visualix_CCDS3,
    Visualix_CCDSL3,
    Visualix_CCDS3b,
    Visualix_CCDSL3b,
    Visualix_CCDL3_HDI,
    Visualix_CCDLL3_HDI,
    Visualix_CCDL3b_HDI,
    Visualix_CCDLL3b_HDI,
    Visualix_CCDH3_HDI,
    Visualix_CCDHL3_HDI,
    Visualix_CCDH3b_HDI,
    Visualix_CCDHL3b_HDI,
    Visualix_NoSensor,
    Visualix_FG,
    Orthoralix_DPI,
    Orthoralix_DDE,
    Orthoralix_DDE_2_Tiles,
    Orthoralix_DDE_3_Tiles,
    Denoptix,
    Denoptix_Intraoral_0,
    Denoptix_Intraoral_1,
    Denoptix_Intraoral_2,
    Denoptix_Intraoral_3,
    Denoptix_Intraoral_4,
    Denopix_Pano,
    Denoptix_Ceph_178x238,
    Denoptix_Ceph_8x10,
    Denoptix_Intraoral,
    Denoptix_Ceph,
    Visualix_eHD,
    DenoptixQS,
    DenoptixQS_Intraoral,
    DenoptixQS_Pan,
    DenoptixQS_Ceph,
    DigeXam,
    ScaneXam,
    GXS700,
    GXPS500,
    GXDP300,
    GXDP700,
    GXDP700_3D,
    GXDP700_SCOUT,
    ZENRORA_EXPRESS,
    Scanora3D,
    OP300,
    OP3003D,
    OP300Scout,
    Cranex3D,
    PaneXamPlus,
    PaneXamPlus3D,
    Optime,
    OP200_OPCC,
    TAU_Snapshot_Small,
    TAU_Snapshot_Large,
    Novus,
    OptimePlus,
    Lips,
    TAU_Toto_Small,
    TAU_Toto_Large,
    Scanora3DX,
    PSPIX,
    OP30,
    PaneXam,
    Proeloe_Generic,
    OP2D,
    OC200_OPCC,
    CranexD_OPCC,
    CranexD_Ceph_OPCC,
    Sigma_Small,
    Sigma_Large,
    SigmaM_Small,
    SigmaM_Large,
    OP100,
    OC100,
    OP200,
    OC200,
    CranexD,
    CranexD_Ceph,
    Express_Origo,
    ScaneXam_One,
    ScaneXam_Plus,
    Optime_CR55_UV,
    Optime_CR55_PSPIX,
    Idefix_Proto,
    Optime_Lips_Compass10_JALROTRA,
    Optime_Lips_Compass10_SDX,
    Idefix_OP3D,
    Idefix_OP3D_CBCT,
    OP3DPRO,
    OP3DPRO_CBCT,
    Optime_CR55_ScaneXam_UV,
    FSErgo,
    IXS_HS_Small,
    IXS_HS_Large,
    Titanium
  }
}
