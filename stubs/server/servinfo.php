[
  { "name": "alpha", "res_url": "http://127.0.0.1:8000/res/", "hide_error": 0, "is_shenhe": 0,
    "config_str": "sgp-langs=en,cn1\neu-langs=en\nna-langs=en\ncn-langs=cn1\nshare_data/dll_ver=3\noldest_version=1.0\ndefault_version=1.0.0" },
  { "name": "beta", "res_url": "http://127.0.0.1:8000/res/", "hide_error": 0, "is_shenhe": 0 }
]
