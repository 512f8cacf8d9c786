/*
 * Holds three fixed lookup tables, one each for M1, M2 and M3, that turn an integer key into a
 * FaultInfo carrying a numeric fault code and a Chinese description. The tables are built once,
 * when the class is first used, and nothing in this class reads or changes them afterwards. A
 * caller picks the table for the unit concerned and looks the key up there. The same key names
 * different faults in different tables, so the choice of table decides the result. Each table's
 * codes start with its own digit (1xxx, 2xxx, 3xxx), so no code appears in two tables.
 */
using System.Collections.Generic;


namespace IXRALIN.Model
{
    /// <summary>
    /// A static class with only static readonly fields. readonly stops a field from being pointed
    /// at another dictionary, but Add, Remove or the indexer setter still change the dictionary's
    /// contents. There is one shared instance per table, so any such change is seen by every
    /// caller.
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// Has 20 entries with keys from 0 to 25, leaving out 1, 2, 10, 11, 12 and 17. The indexer
        /// throws KeyNotFoundException for a missing key, so TryGetValue is the lookup that
        /// tolerates an absent key. In this table the codes rise with the keys, for example key 13
        /// gives 1201 and key 18 gives 1301, but the code still comes only from the entry and
        /// cannot be computed from the key.
        /// </summary>
        public static readonly Dictionary<int, FaultInfo> M1Faults =
            new Dictionary<int, FaultInfo>()
        {
            {0, new FaultInfo() { Code = 1001, Description = "EEPROM通用参数校验故障" }                                   },
            {3, new FaultInfo() { Code = 1101, Description = "M1与M2互联UART故障" }                                       },
            {4, new FaultInfo() { Code = 1102, Description = "M1与M2互联SPI故障" }                                        },
            {5, new FaultInfo() { Code = 1103, Description = "M1与M2互联GPIO故障" }                                       },
            {6, new FaultInfo() { Code = 1104, Description = "M1与M3互联UART故障" }                                       },
            {7, new FaultInfo() { Code = 1105, Description = "M1与M3互联SPI故障" }                                        },
            {8, new FaultInfo() { Code = 1106, Description = "M1与M3互联GPIO故障" }                                       },
            {9, new FaultInfo() { Code = 1107, Description = "M2与M3上电自诊断故障" }                                     },
            {13, new FaultInfo() { Code = 1201, Description = "黑试件激光自检状态值异常" }                                 },
            {14, new FaultInfo() { Code = 1202, Description = "白试件激光自检状态值异常" }                                 },
            {15, new FaultInfo() { Code = 1203, Description = "黑试件激光回波强度值检测异常" }                             },
            {16, new FaultInfo() { Code = 1204, Description = "白试件激光回波强度值检测异常" }                             },
            {18, new FaultInfo() { Code = 1301, Description = "电机转速异常(正常转速25转±1转/秒)" }                      },
            {19, new FaultInfo() { Code = 1302, Description = "光耦检测异常" }                                             },
            {20, new FaultInfo() { Code = 1303, Description = "电机LOCK信号异常" }                                        },
            {21, new FaultInfo() { Code = 1401, Description = "LDD温度监测异常" }                                         },
            {22, new FaultInfo() { Code = 1402, Description = "LDD偏压监测异常" }                                         },
            {23, new FaultInfo() { Code = 1501, Description = "APD温度监测异常" }                                         },
            {24, new FaultInfo() { Code = 1502, Description = "APD偏压监测异常" }                                         },
            {25, new FaultInfo() { Code = 1601, Description = "GP22状态值异常" }                                          },


        };

        /// <summary>
        /// Has 26 entries with keys from 0 to 30, leaving out 2 and 22 to 25. Keys 26 to 30 exist
        /// here but not in M1Faults. The codes do not follow key order: key 12 gives 2302, key 13
        /// gives 2203 and key 14 gives 2303, while key 17 gives 2107. A code must therefore be read
        /// from the table and not derived from its neighbours.
        /// </summary>
        public static readonly Dictionary<int, FaultInfo> M2Faults =
            new Dictionary<int, FaultInfo>()
        {
            {0, new FaultInfo() { Code = 2001, Description = "EEPROM通用参数校验故障" }                                   },
            {1, new FaultInfo() { Code = 2002, Description = "EEPROM距离参数校验故障" }                                   },
            {3, new FaultInfo() { Code = 2101, Description = "M2与M1互联UART故障" }                                       },
            {4, new FaultInfo() { Code = 2102, Description = "M2与M1互联SPI故障" }                                        },
            {5, new FaultInfo() { Code = 2103, Description = "M2与M1互联GPIO故障" }                                       },
            {6, new FaultInfo() { Code = 2104, Description = "M2与M3互联UART故障" }                                       },
            {7, new FaultInfo() { Code = 2105, Description = "M2与M3互联SPI故障" }                                        },
            {8, new FaultInfo() { Code = 2106, Description = "M2与M3互联GPIO故障" }                                       },
            {9, new FaultInfo() { Code = 2201, Description = "输入1故障" }                                                 },
            {10, new FaultInfo() { Code = 2202, Description = "输入2故障" }                                                 },
            {11, new FaultInfo() { Code = 2301, Description = "输出1 ON故障" }                                              },
            {12, new FaultInfo() { Code = 2302, Description = "输出2 ON故障" }                                              },
            {13, new FaultInfo() { Code = 2203, Description = "M2与M3输入比较不一致故障" }                                 },
            {14, new FaultInfo() { Code = 2303, Description = "输出1 OFF故障" }                                             },
            {15, new FaultInfo() { Code = 2304, Description = "输出2 OFF故障" }                                             },
            {16, new FaultInfo() { Code = 2401, Description = "电源监测异常(正常范围16.5V~30V)" }                          },
            {17, new FaultInfo() { Code = 2107, Description = "M2监测M1的SPI通信超时" }                                    },
            {18, new FaultInfo() { Code = 2402, Description = "雷达(面罩)有污渍" }                                         },
            {19, new FaultInfo() { Code = 2204, Description = "多区域组模式下，两路输入状态异常" }                         },
            {20, new FaultInfo() { Code = 2205, Description = "区域组切换超时(当M2输入发生切换，M2与M3互相校验异常)" }   },
            {21, new FaultInfo() { Code = 2206, Description = "区域组数据传输超时" }                                       },
            {26, new FaultInfo() { Code = 2501, Description = "拟合距离比较不一致故障" }                                   },
            {27, new FaultInfo() { Code = 2601, Description = "LDD温度检测不一致故障" }                                    },
            {28, new FaultInfo() { Code = 2602, Description = "LDD偏压检测不一致故障" }                                    },
            {29, new FaultInfo() { Code = 2701, Description = "APD温度检测不一致故障" }                                    },
            {30, new FaultInfo() { Code = 2702, Description = "APD偏压检测不一致故障" }                                    },
        };
        /// <summary>
        /// Has 31 entries and is the only table that covers every key from 0 to 30. A matching
        /// description does not mean the codes match apart from the leading digit. Key 0 gives
        /// 1001, 2001 and 3001 across the three tables, but key 18 gives 1301 in M1Faults and 3401
        /// here. Key 1 also differs between M2Faults (2002) and this table (3204). Codes must be
        /// looked up per table and not built by swapping the first digit.
        /// </summary>
        public static readonly Dictionary<int, FaultInfo> M3Faults =
            new Dictionary<int, FaultInfo>()
        {
            {0, new FaultInfo() { Code = 3001, Description = "EEPROM通用参数校验故障" }                                  },
            {1, new FaultInfo() { Code = 3204, Description = "多区域组模式下，两路输入状态异常" }                        },
            {2, new FaultInfo() { Code = 3205, Description = "区域组切换超时(当M2输入发生切换，M3与M2互相校验异常)" }  },
            {3, new FaultInfo() { Code = 3101, Description = "M3与M1互联UART故障" }                                      },
            {4, new FaultInfo() { Code = 3102, Description = "M3与M1互联SPI故障" }                                       },
            {5, new FaultInfo() { Code = 3103, Description = "M3与M1互联GPIO故障" }                                      },
            {6, new FaultInfo() { Code = 3104, Description = "M3与M2互联UART故障" }                                      },
            {7, new FaultInfo() { Code = 3105, Description = "M3与M2互联SPI故障" }                                       },
            {8, new FaultInfo() { Code = 3106, Description = "M3与M2互联GPIO故障" }                                      },
            {9, new FaultInfo() { Code = 3201, Description = "输入1故障" }                                                },
            {10, new FaultInfo() { Code = 3202, Description = "输入2故障" }                                                },
            {11, new FaultInfo() { Code = 3301, Description = "输出1 ON故障" }                                             },
            {12, new FaultInfo() { Code = 3302, Description = "输出2 ON故障" }                                             },
            {13, new FaultInfo() { Code = 3203, Description = "M2与M3输入比较不一致故障" }                                },
            {14, new FaultInfo() { Code = 3303, Description = "输出1 OFF故障" }                                            },
            {15, new FaultInfo() { Code = 3304, Description = "输出2 OFF故障" }                                            },
            {16, new FaultInfo() { Code = 3107, Description = "M3监测M1的SPI通信超时" }                                   },
            {17, new FaultInfo() { Code = 3108, Description = "M3监测M2的SPI通信超时" }                                   },
            {18, new FaultInfo() { Code = 3401, Description = "电机转速异常(正常转速25转±1转/秒)" }                       },
            {19, new FaultInfo() { Code = 3402, Description = "光耦检测异常" }                                              },
            {20, new FaultInfo() { Code = 3403, Description = "电机LOCK信号异常" }                                         },
            {21, new FaultInfo() { Code = 3501, Description = "LDD温度监测异常" }                                          },
            {22, new FaultInfo() { Code = 3502, Description = "LDD偏压监测异常" }                                          },
            {23, new FaultInfo() { Code = 3601, Description = "APD温度监测异常" }                                          },
            {24, new FaultInfo() { Code = 3602, Description = "APD偏压监测异常" }                                          },
            {25, new FaultInfo() { Code = 3701, Description = "GP22状态值异常" }                                           },
            {26, new FaultInfo() { Code = 3801, Description = "拟合距离比较不一致故障" }                                   },
            {27, new FaultInfo() { Code = 3503, Description = "LDD温度检测不一致故障" }                                    },
            {28, new FaultInfo() { Code = 3504, Description = "LDD偏压检测不一致故障" }                                    },
            {29, new FaultInfo() { Code = 3603, Description = "APD温度检测不一致故障" }                                    },
            {30, new FaultInfo() { Code = 3604, Description = "APD偏压检测不一致故障" }                                    },

        };
    }
}
